/*
 * Each late frame, turns toward target by a deltaTime times speed share of the remaining rotation.
 * With no target it does not turn.
 */
using UnityEngine;

public class CameraLookAt : MonoBehaviour
{
	public Transform target;
	public float speed = 4.0f;

	void LateUpdate()
	{
		if(target == null)
		{
			return;
		}
		Quaternion lookRotation = Quaternion.LookRotation(target.position - transform.position);
		transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, Time.deltaTime * speed);
	}

	public void SetSpeed(float speed)
	{
		this.speed = speed;
	}
}
