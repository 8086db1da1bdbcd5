/*
 * Lets subscribers learn, through OnDeath, when this enemy dies.
 */
using UnityEngine;

public class InvadingEnemy : MonoBehaviour 
{
	public System.Action <InvadingEnemy> OnDeath;

	void Start () 
	{
	}

	public void Died ()
	{
		if (OnDeath != null)
		{
			OnDeath (this);
		}
	}
}
