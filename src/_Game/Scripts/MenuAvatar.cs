/*
 * Cycles through the named animations, cross-fading into each one. The next is scheduled after the
 * clip's length times its entry in animTimes, then wraps around to the first.
 */
using UnityEngine;

public class MenuAvatar : MonoBehaviour
{
	public Animation myAnimation;
	public string[] anims;
	public int[] animTimes;
	int index;

	// Use this for initialization
	void Start ()
	{
		PlayAnimation();
	}
	
	void PlayAnimation()
	{
		myAnimation.CrossFade(anims[index]);

		AddDelay();
	}

	void AddDelay()
	{
		float time = myAnimation.GetClip(anims[index]).length * animTimes[index];

		index++;

		if(index >= anims.Length)
		{
			index = 0;
		}

		Invoke("PlayAnimation", time);
	}

}
