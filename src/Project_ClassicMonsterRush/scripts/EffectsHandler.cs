/*
 * Runs timed rain with lightning and short one-off effects around the player, and keeps their
 * audio at the stored SFX volume. Start schedules rain cycles: each AddRain turns on one random
 * rain object, starts lightning every 5 seconds and schedules RemoveRain, which hides all rain and
 * stops the lightning. Volume is applied once from Controller at start, then follows the sound
 * manager's AdjustVolume event, which is subscribed after 0.25 s and removed in OnDestroy along
 * with pending invokes. Heart and floor effects restart on each call and hide 4 seconds after the
 * latest call.
 */
using DigitalRuby.ThunderAndLightning;
using UnityEngine;

public class EffectsHandler : MonoBehaviour
{
	public GameObject[] rainEffects;
	public GameObject thunderboltEffect;
	public GameObject heartEffect;
	public GameObject floorEffect;
	public Propeller electricityPropellerPrefab;
	public ThunderAndLightningScript thunderAndLightening; 

	public float firstRainTime;
	public float otherRainTime;
	public float rainDuration; //its in min
	private int snowEffectIndex = 0;
	private AudioSource[] audioSources; 

	private void Start()
	{
		// Inspector times are minutes, scaled to seconds; for example, firstRainTime 2 and
		// otherRainTime 5 give the first rain at 120 s and then one every 300 s.
		InvokeRepeating("AddRain",firstRainTime * 60 ,otherRainTime * 60);
		thunderboltEffect.SetActive(false);
		heartEffect.SetActive(false);
		floorEffect.SetActive(false);

		//init volume
		float volume = Controller.GetSFXValue();
		HandleAdjustVolume(volume);
		Invoke("RegisterForVolumeEvents",0.25f);

	}

	private void OnDestroy()
	{
		UnRegisterForVolumeEvents();
		CancelInvoke();
	}

	private void RegisterForVolumeEvents()
	{
		GameController.SharedController().soundManager.AdjustVolume += HandleAdjustVolume;
	}
	private void UnRegisterForVolumeEvents()
	{
		GameController.SharedController().soundManager.AdjustVolume -= HandleAdjustVolume;
	}

	private void HandleAdjustVolume(float volume)
	{
		for (int i = 0; i < rainEffects.Length; i++)
		{
			if (rainEffects[i].GetComponent<AudioSource>())
			{
				rainEffects[i].GetComponent<AudioSource>().volume = volume;
			}
		}
		if (thunderboltEffect.GetComponent<AudioSource>())
		{
			thunderboltEffect.GetComponent<AudioSource>().volume = volume;
		}
		if (heartEffect.GetComponent<AudioSource>())
		{
			heartEffect.GetComponent<AudioSource>().volume = volume;
		}
		if (floorEffect.GetComponent<AudioSource>())
		{
			floorEffect.GetComponent<AudioSource>().volume = volume;
		}
		if (thunderAndLightening.GetComponent<AudioSource>())
		{
			thunderAndLightening.GetComponent<AudioSource>().volume = volume;
		}
	}
	
	 void AddRain()
	{
		Invoke("RemoveRain",rainDuration * 60);
		InvokeRepeating("AddLightening", 5 , 5);
		// The integer overload of Random.Range excludes its upper bound, so index runs from 0 to
		// Length - 1 and only one rain object is switched on per cycle.
		int index = Random.Range(0 , rainEffects.Length);
		rainEffects[index].SetActive(true);
	}

	 void RemoveRain()
	{
		for (int i = 0; i < rainEffects.Length; i++)
		{
			rainEffects[i].SetActive(false);
		}
		CancelInvoke("AddLightening");
	}

	 void AddLightening()
	{
		thunderAndLightening.CallIntenseLightning();
	}

	 void HideThunderBoltEffect()
	{
		thunderboltEffect.SetActive(false);
	}

	 void HideHeartEffect()
	{
		heartEffect.SetActive(false);
	}

	 void HideFloorEffect()
	{
		floorEffect.SetActive(false);
	}

	 public void ShowThunderEffect()
	{
		// The bolt spawns at the player's face, and Init is given the player transform.
		Propeller obj = Instantiate(electricityPropellerPrefab , GameController.SharedController().player.faceTransform.position
		, Quaternion.identity);
		obj.Init(GameController.SharedController().player.transform);
	}

	 public void ShowHeartEffect()
	{
		// Turning the object off first makes the next SetActive(true) a real re-activation, even
		// while the effect is already showing.
		if (heartEffect.activeSelf)
		{
			heartEffect.SetActive(false);
		}
		heartEffect.SetActive(true);
		// Cancelling the pending hide makes the 4-second timer count from this call rather than
		// from an earlier one.
		CancelInvoke("HideHeartEffect");
		Invoke("HideHeartEffect",4);
	}

	public void ShowFloorEffect()
	{
		if (floorEffect.activeSelf)
		{
			floorEffect.SetActive(false);
		}
		floorEffect.SetActive(true);
		// Same restart-and-retime steps as ShowHeartEffect, applied to the floor effect.
		CancelInvoke("HideFloorEffect");
		Invoke("HideFloorEffect" , 4);
	}
}
