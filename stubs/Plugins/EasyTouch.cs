// Stand-in for EasyTouch's EasyJoystick (Asset Store plug-in): the host holds and releases it instead of a finger.
using UnityEngine;

public class MovingJoystick
{
	public Vector2 joystickValue;
}

public class EasyJoystick : MonoBehaviour
{
	public GameObject receiverGameObject;

	Vector2 value;
	bool held, moving;

	// host-facing: a finger holds the joystick at value (each axis in -1..1)
	public void Hold(Vector2 value)
	{
		this.value = value;
		held = true;
	}

	// host-facing: the finger leaves the joystick
	public void Release()
	{
		held = false;
		if (moving)
		{
			moving = false;
			Send("On_JoystickMoveEnd");
		}
		value = Vector2.zero;
	}

	public void ResetTouchIndex()
	{
		Release();
	}

	void Update()
	{
		if (!held) return;
		if (!moving)
		{
			moving = true;
			Send("On_JoystickMoveStart");
		}
		Send("On_JoystickMove");
	}

	void OnDisable()
	{
		held = moving = false;
	}

	void Send(string message)
	{
		if (receiverGameObject != null)
			receiverGameObject.SendMessage(message, new MovingJoystick { joystickValue = value }, SendMessageOptions.DontRequireReceiver);
	}
}
