/*
 * Makes an enemy repeatedly attack a target with a spawned special effect while the target is in
 * range. Init starts a repeating cycle at the attack animation's length, and each cycle plays the
 * attack, returns to idle, then spawns the effect aimed at the target. Update keeps the enemy
 * turned toward the target, and Stop cancels everything.
 */
using UnityEngine;

public class SpecialEffectEnemy : MonoBehaviour {
	public Transform specialEffectOriginator;
	public GameObject specialEffect;
	public float releaseEffectTime = 0.3f;
	private Transform targetTransform;
	private Transform myTransform;

	void Update()
	{
		if(targetTransform != null)
		{
			Quaternion lookRotation = Quaternion.LookRotation(targetTransform.position - myTransform.position);
			lookRotation.eulerAngles = new Vector3(myTransform.eulerAngles.x, lookRotation.eulerAngles.y, myTransform.eulerAngles.z);
			myTransform.rotation = Quaternion.Slerp(myTransform.rotation, lookRotation, Time.deltaTime * 25);
		}
	}

	void PerformSpecialEffect()
	{
		float animationLength = GetComponent<Enemy>().PlayAttackAnim();
		Invoke("ReleaseEffect", animationLength * releaseEffectTime);
		// Both are fractions of the animation; for a 2 s animation and the default 0.3, idle is
		// requested at 0.5 s and the effect at 0.6 s.
		Invoke("GoToIdle", animationLength * (releaseEffectTime - 0.05f));
	}

	void GoToIdle()
	{
		GetComponent<Enemy>().PlayIdleAnim();
	}

	void ReleaseEffect()
	{
		GameObject effect = Instantiate(specialEffect);
		effect.transform.localScale = Vector3.one;
		effect.transform.position = specialEffectOriginator.position;
		effect.transform.LookAt(targetTransform);
		// The effect's target is taken from the KTPlayer on the target object, so the target must
		// have one.
		effect.GetComponent<EffectSettings>().Target = targetTransform.GetComponent<KTPlayer>().effectHitTarget;
	}

	public void Init(Transform target)
	{
		if(!gameObject.activeSelf)
		{
			return;
		}
		// Starts only when the enemy is idle, so entering again during an attack cycle adds no
		// second repeat.
		if(GetComponent<Enemy>().IsIdle())
		{
			if(myTransform == null)
			{
				myTransform = transform;
			}
			targetTransform = target;
			float animationLength = GetComponent<Enemy>().GetAttackAnimLength();
			InvokeRepeating("PerformSpecialEffect", animationLength, animationLength);
		}
	}

	public void Stop()
	{
		CancelInvoke();
		GoToIdle();
		targetTransform = null;
	}
}
