/*
 * Starts the linked special enemy's attacks when an object tagged Player enters this trigger and
 * stops them when it leaves.
 */
using UnityEngine;

public class SpecialEffectTrigger : MonoBehaviour {
	public SpecialEffectEnemy specialEnemy;
	// Use this for initialization
	void Start () {
	
	}

	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.CompareTag("Player") && specialEnemy)
		{
			specialEnemy.Init(other.gameObject.transform);
		}
	}

	void OnTriggerExit(Collider other)
	{
		if(other.gameObject.CompareTag("Player") && specialEnemy)
		{
			specialEnemy.Stop();
		}
	}

}
