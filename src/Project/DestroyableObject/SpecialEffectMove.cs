/*
 * Aims the object at a target once in Init, then moves it straight toward the target's current
 * position at 50 units per second.
 */
using UnityEngine;

public class SpecialEffectMove : MonoBehaviour {
	private Transform targetTransform;
	private Transform myTransform;

	// Use this for initialization
	void Start () {
	
	}

	void Update()
	{
		if(targetTransform != null)
		{
			myTransform.position = Vector3.MoveTowards(myTransform.position, targetTransform.position, Time.deltaTime * 50);
		}
	}

	public void Init(Transform target)
	{
		myTransform = transform;
		myTransform.LookAt(target);
		targetTransform = target;

	}
}
