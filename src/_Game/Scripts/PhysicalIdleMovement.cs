/*
 * Moves a Rigidbody back and forth along its facing between points moveDistance ahead of and
 * behind where it stood when InitMovement ran. Update reverses direction on reaching
 * minCheckDistance of the target, and FixedUpdate drives the velocity. StopMovement freezes the
 * body and disables the component. ResumeMovement restarts only if that stop allowed it, and keeps
 * the old targets.
 */
using UnityEngine;

public class PhysicalIdleMovement : MonoBehaviour
{
	public float moveDistance = 15.0f;

	const int minCheckDistance = 10;

	bool canResume = true;
	Rigidbody myRigidbody;
	Transform myTransform;
	Vector3 targetPos1;
	Vector3 targetPos2;
	Vector3 targetPos;
	bool canMove;
	int speed;

	void Start ()
	{

	}

	void Update()
	{
		if(canMove)
		{
			float distance = Vector3.Distance(myTransform.position, targetPos);
			
			if(distance < minCheckDistance)
			{
				ChangeDirection();
			}
		}
	}

	void FixedUpdate ()
	{
		if(canMove)
		{
			// Inside FixedUpdate, deltaTime is the fixed step, so speed 100 at a 0.02 s step gives
			// a velocity of 2.
			Vector3 velocityDir = myTransform.forward * speed * Time.deltaTime;
			velocityDir.y = myRigidbody.velocity.y;

			// Any vertical velocity above -2, including upward or resting, becomes -2, which keeps
			// the body pressed downward.
			if(velocityDir.y > -2)
			{
				velocityDir.y = -2;
			}

			myRigidbody.velocity = velocityDir;
		}
	}

	void ChangeDirection()
	{
		myTransform.forward = -myTransform.forward;

		if(targetPos == targetPos1)
		{
			targetPos = targetPos2;
		}
		else
		{
			targetPos = targetPos1;
		}
	}

	public void InitMovement(int speed)
	{
		enabled = true;

		if(myRigidbody == null)
		{
			myRigidbody = GetComponent<Rigidbody>();
		}

		if(myTransform == null)
		{
			myTransform = transform;
		}

		myRigidbody.constraints = RigidbodyConstraints.FreezeRotation;

		targetPos1 = myTransform.TransformPoint(Vector3.forward * moveDistance);
		targetPos2 = myTransform.TransformPoint(Vector3.back * moveDistance);
		targetPos = targetPos1;
		this.speed = speed;
		canMove = true;
	}

	public void ResumeMovement()
	{
		enabled = true;
		if(canResume)
		{
			canMove = true;
			if(myRigidbody == null)
			{
				myRigidbody = GetComponent<Rigidbody>();
			}
			
			if(myTransform == null)
			{
				myTransform = transform;
			}
			
			myRigidbody.constraints = RigidbodyConstraints.FreezeRotation;
		}
	}

	public void StopMovement(bool canResume)
	{
		enabled = false;
		this.canResume = canResume;
		canMove = false;
		myRigidbody.velocity = Vector3.zero;
		myRigidbody.constraints = RigidbodyConstraints.FreezeAll;
	}


}
