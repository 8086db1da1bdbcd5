/*
 * A mate that hides at start if Controller already records it killed. While active and alive, each
 * bite takes damagePerBite from its health, e.g. at 100 and 10 the tenth bite kills it. Once
 * RegisterDelegate has subscribed it, GameController's MateKilled event also kills it. Dying
 * happens only once: it unsubscribes, records the kill, fires the Dead trigger and shows a
 * message.
 */
using UnityEngine;

public class FamilyMember : MonoBehaviour
{
	public int familyNumber;
	public int health = 100;
	public int damagePerBite = 10;
	public Animator myAnimator;

	private Constants.FamilyMemberState state;
	private bool isDelegateRegistered;

	void Start()
	{
		if(Controller.IsFamilyMemberKilled(familyNumber))
		{
			state = Constants.FamilyMemberState.kFamilyMemberDead;
			gameObject.SetActive(false);
		}
	}

	void OnDestroy()
	{
		UnregisterDelegate();
	}

	public bool CanBeAttacked()
	{
		return gameObject.activeInHierarchy && state != Constants.FamilyMemberState.kFamilyMemberDead;
	}

	public void ApplyDamage()
	{
		if(CanBeAttacked())
		{
			health -= damagePerBite;
			if(health <= 0)
			{
				Die();
			}
		}
	}

	// Dies with the others when the game reports its mates killed (GameController.MateKilled)
	public void RegisterDelegate()
	{
		if(!isDelegateRegistered && GameController.SharedController())
		{
			isDelegateRegistered = true;
			GameController.SharedController().MateKilled += Die;
		}
	}

	void UnregisterDelegate()
	{
		if(isDelegateRegistered && GameController.SharedController())
		{
			GameController.SharedController().MateKilled -= Die;
		}
		// The flag is cleared even when no GameController exists, so a later RegisterDelegate can
		// subscribe again.
		isDelegateRegistered = false;
	}

	void Die()
	{
		if(state != Constants.FamilyMemberState.kFamilyMemberDead)
		{
			state = Constants.FamilyMemberState.kFamilyMemberDead;
			UnregisterDelegate();
			Controller.KillFamilyMember(familyNumber);
			if(myAnimator)
			{
				myAnimator.SetTrigger("Dead");
			}
			GameController.SharedController().ShowMessage("Your Mate has been Killed!", 3.0f);
		}
	}
}
