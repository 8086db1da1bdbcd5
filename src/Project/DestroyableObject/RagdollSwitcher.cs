/*
 * Enables or disables all child colliders together, including the object's own, and makes
 * rigidbodies non-kinematic when enabling and kinematic when disabling.
 */
using UnityEngine;

public class RagdollSwitcher : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

	public void EnableRagdoll(bool enable)
	{
		Rigidbody[] rigidBodies = gameObject.GetComponentsInChildren<Rigidbody>();
		Collider[] colliders = gameObject.GetComponentsInChildren<Collider>();
		for (int i = 0; i < colliders.Length; i++) 
		{
			colliders[i].enabled = enable;
		}

		for(int i = 0; i < rigidBodies.Length; i++)
		{
			rigidBodies[i].isKinematic = !enable;
		}
	}
}
