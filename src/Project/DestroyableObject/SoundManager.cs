/*
 * Plays the game's music and sound effects from AudioSources it adds to the main camera. Start
 * builds persistent sources for effects that repeat, at the saved SFX volume, plus one looping
 * background source at the music volume. One-off clips go through PlayTempSource, which creates a
 * source and destroys it after the clip ends. ApplyVolume pushes a new SFX volume to the
 * persistent sources and to AdjustVolume listeners. The victory clip loops until StopWinSound runs
 * after three clip lengths or on destroy.
 */
using UnityEngine;


public class SoundManager : MonoBehaviour {
	public AudioSource[] extraBackgroundSources;
	public AudioClip dayBackgroundClip;
	public AudioClip nightBackgroundClip;
	public AudioClip caveClip;
	public AudioClip battleStartClip;
	public AudioClip gameOverClip;
	public AudioClip familyClip;
	public AudioClip bossClip;
	public AudioClip eatClip;
	public AudioClip lowEnergyClip;
	public AudioClip taskClip;
	public AudioClip levelUpClip;
	public AudioClip fireClip;
	public AudioClip logTouchClip;
	public AudioClip drinkClip;
	public AudioClip bossAttackClip;
	public AudioClip mushroomClip;
	public AudioClip bossDefeatClip;
	public AudioClip clanBossDefeatClip;
	public AudioClip allBossesDefeatClip;
	public AudioClip allSuperBossesDefeatClip;
	public AudioClip invincibilityClip;
	public AudioClip homeCompleteClip;
	public AudioClip gameWonClip;
	public AudioClip healthRechargeClip;
	public AudioClip callClip;
	public AudioClip clanFoundClip;
	public AudioClip wiseClip;
	public AudioClip workerFoundClip;
	public AudioClip soliderFoundClip;
	public AudioClip queenArriveClip;
	public AudioClip queenFedClip;
	public AudioClip instructionCompleteClip;
	public AudioClip partCompleteClip;

	public delegate void SoundDelegate(float volume);

	/// <summary>
	/// Lets other objects holding their own sources follow SFX volume changes made through
	/// ApplyVolume.
	/// </summary>
	public event SoundDelegate AdjustVolume;

	private AudioSource eatSource;
	private AudioSource lowEnergySource;
	private AudioSource taskSource;
	private AudioSource fireSource;
	private AudioSource backgroundSource;
	private AudioSource logTouchSource;
	private AudioSource drinkSource;
	private AudioSource bossAttackSource;
	private AudioSource mushroomSource;
	private AudioSource invincibilitySource;
	private AudioSource healthRechargeSource;
	private AudioSource callSource;
	private AudioSource clanFoundSource;
	private AudioSource wiseSource;
	private AudioSource winSource;
	private AudioSource instructionCompleteSource;
	/// <summary>
	/// Remembered so PlayNormalBackgroundSound can return from the cave track to the right day or
	/// night clip.
	/// </summary>
	private bool isDay;

	// Use this for initialization
	void Start () {
		float musicValue = Controller.GetMusicValue();
		float sfxValue = Controller.GetSFXValue();
		eatSource = GetAudioSource(eatClip, sfxValue);
		lowEnergySource = GetAudioSource(lowEnergyClip, sfxValue);
		taskSource = GetAudioSource(taskClip, sfxValue);
		fireSource = GetAudioSource(fireClip, sfxValue);
		logTouchSource = GetAudioSource(logTouchClip, sfxValue);
		drinkSource = GetAudioSource(drinkClip, sfxValue);
		// Looping, so the drink sound continues until StopDrinkSound is called.
		drinkSource.loop = true;
		backgroundSource = GetAudioSource(dayBackgroundClip, musicValue);
		// Stays silent until PlayBackgroundSound chooses day or night.
		backgroundSource.Stop();
		backgroundSource.loop = true;
		bossAttackSource = GetAudioSource(bossAttackClip, sfxValue);
		mushroomSource = GetAudioSource(mushroomClip, sfxValue);
		invincibilitySource = GetAudioSource(invincibilityClip, sfxValue);
		healthRechargeSource = GetAudioSource(healthRechargeClip, sfxValue);
		callSource = GetAudioSource(callClip, sfxValue);
		clanFoundSource = GetAudioSource(clanFoundClip, sfxValue);
		wiseSource = GetAudioSource(wiseClip, sfxValue);
		instructionCompleteSource = GetAudioSource(instructionCompleteClip, sfxValue);
		// Sources assigned in the editor follow the music volume, not the SFX volume.
		for(int i = 0; i < extraBackgroundSources.Length; i++)
		{
			AudioSource source = extraBackgroundSources[i];
			source.volume = musicValue;
		}
	}

	void OnDestroy()
	{
		// Cancels a pending StopWinSound and stops the looping victory source at once.
		CancelInvoke();
		StopWinSound();
	}

	void PlayTempSource(AudioClip clip)
	{
		AudioSource source = GetAudioSource(clip, Controller.GetSFXValue());
		source.Play();
		// The temporary source removes itself when its clip ends, so overlapping one-off sounds
		// each get their own source.
		Destroy(source, source.clip.length);
	}

	AudioSource PlayWinTempSource(AudioClip clip)
	{
		AudioSource source = GetAudioSource(clip, Controller.GetSFXValue());
		source.Play();
		// Setting loop after Play still takes effect, so the clip repeats until StopWinSound.
		source.loop = true;
		return source;
	}

	AudioSource GetAudioSource(AudioClip clip, float volume = 0.75f)
	{
		// Every source lives on the main camera, so there must be a camera tagged MainCamera when
		// Start runs.
		AudioSource source = Camera.main.gameObject.AddComponent<AudioSource>();
		source.clip = clip;
		source.playOnAwake = false;
		source.rolloffMode = AudioRolloffMode.Linear;
		source.loop = false;
		source.volume = volume;
		return source;
	}

	public void PlayBackgroundSound(bool isDay)
	{
		AudioClip clip = null;
		// Stored before playing so later cave exits restore this choice.
		this.isDay = isDay;
		if(isDay)
		{
			clip = dayBackgroundClip;
		}
		else
		{
			clip = nightBackgroundClip;
		}
		if(backgroundSource.isPlaying)
		{
			backgroundSource.Stop();
		}
		backgroundSource.clip = clip;
		backgroundSource.Play();
	}

	public void PlayBattleStartSound()
	{
		PlayTempSource(battleStartClip);
	}

	public void PlayGameOverSound()
	{
		PlayTempSource(gameOverClip);
	}

	public void PlayFamilySound()
	{
		PlayTempSource(familyClip);
	}

	public void PlayBossSound()
	{
		PlayTempSource(bossClip);
	}

	public void PlayEatSound()
	{
		eatSource.Play();
	}

	public void PlayLowEnergySound()
	{
		lowEnergySource.Play();
	}
		
	public void PlayLevelUpSound()
	{
		PlayTempSource(levelUpClip);
	}

	public void PlayFireSound()
	{
		fireSource.Play();
	}

	/// <summary>
	/// A clip passed here replaces the task source's clip for all later calls, including calls
	/// without a clip.
	/// </summary>
	public void PlayTaskSound(AudioClip clip = null)
	{
		if(clip != null)
		{
			taskSource.clip = clip;
		}
		taskSource.Play();
	}

	public void MuteBackgroundSource(bool mute)
	{
		backgroundSource.mute = mute;
	}

	public void PlayCaveSound()
	{
		if(backgroundSource.isPlaying)
		{
			backgroundSource.Stop();
		}
		backgroundSource.clip = caveClip;
		backgroundSource.Play();
	}

	public void PlayNormalBackgroundSound()
	{
		PlayBackgroundSound(isDay);
	}

	public void PlayLogTouchSound()
	{
		logTouchSource.Play();
	}

	public void PlayDrinkSound()
	{
		drinkSource.Play();
	}

	public void StopDrinkSound()
	{
		if(drinkSource)
		{
			drinkSource.Stop();
		}
	}

	public void PlayBossAttackSound()
	{
		bossAttackSource.Play();
	}

	public void PlayMushroomSound()
	{
		mushroomSource.Play();
	}

	/// <summary>
	/// Sets only the live volume of the background and extra sources; it doesn't save the music
	/// setting.
	/// </summary>
	public void AdjustBackgroundVolume(float volume)
	{
		if(backgroundSource)
		{
			backgroundSource.volume = volume;
		}
		for(int i = 0; i < extraBackgroundSources.Length; i++)
		{
			AudioSource source = extraBackgroundSources[i];
			source.volume = volume;
		}
	}

	public void PlayBossDefeatSound()
	{
		PlayTempSource(bossDefeatClip);
	}

	public void PlayClanBossDefeatSound()
	{
		PlayTempSource(clanBossDefeatClip);
	}

	public void PlayAllClanBossesDefeatSound()
	{
		PlayTempSource(allBossesDefeatClip);
	}

	public void PlayAllBossesDefeatSound()
	{
		PlayTempSource(allBossesDefeatClip);
	}

	public void PlayAllSuperBossesDefeatSound()
	{
		PlayTempSource(allSuperBossesDefeatClip);
	}

	public void PlayHomeCompleteSound()
	{
		PlayTempSource(homeCompleteClip);
	}

	public void PlayQueenArrivedSound()
	{
		PlayTempSource(queenArriveClip);
	}

	public void PlayQueenFedSound()
	{
		PlayTempSource(queenFedClip);
	}

	public void PlayGameWonSound()
	{
		winSource = PlayWinTempSource(gameWonClip);
		// The victory loop is stopped after three full plays of the clip.
		Invoke("StopWinSound", gameWonClip.length * 3);
	}

	void StopWinSound()
	{
		if(winSource != null)
		{
			winSource.Stop();
			Destroy(winSource);
			winSource = null;
		}
	}

	public void PlayInvincibilitySound()
	{
		invincibilitySource.Play();
	}

	public void PlayHealthRechargeSound()
	{
		healthRechargeSource.Play();
	}

	public void PlayCallSound()
	{
		callSource.Play();
	}

	public void PlayClanFoundSound()
	{
		clanFoundSource.Play();
	}

	public void PlayWiseSound()
	{
		wiseSource.Play();
	}

	public void PlaySoliderSound()
	{
		PlayTempSource(soliderFoundClip);
	}

	public void PlayWorkerSound()
	{
		PlayTempSource(workerFoundClip);
	}

	public void PlayInstructionCompleteSound()
	{
		instructionCompleteSource.Play();
	}

	public void PlayPartCompleteSound()
	{
		PlayTempSource(partCompleteClip);
	}

	/// <summary>
	/// Reads the saved SFX volume and applies it to listeners and persistent sources; temporary
	/// sources keep the volume they started with.
	/// </summary>
	public void ApplyVolume()
	{
		float sfxValue = Controller.GetSFXValue();
		if(AdjustVolume != null)
		{
			AdjustVolume(sfxValue);
		}
		eatSource.volume = sfxValue;
		lowEnergySource.volume = sfxValue;
		taskSource.volume = sfxValue;
		fireSource.volume = sfxValue;
		logTouchSource.volume = sfxValue;
		drinkSource.volume = sfxValue;
		bossAttackSource.volume = sfxValue;
		mushroomSource.volume = sfxValue;
		invincibilitySource.volume = sfxValue;
		healthRechargeSource.volume = sfxValue;
		callSource.volume = sfxValue;
		clanFoundSource.volume = sfxValue;
		wiseSource.volume = sfxValue;
		instructionCompleteSource.volume = sfxValue;
	}

}
