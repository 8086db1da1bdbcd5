/*
 * Sets the run animation's playback speed on start and cross-fades into it whenever Run is called.
 */
using UnityEngine;

public class MenuEnemy : MonoBehaviour
{
	public string runAnimName;
	public float runAnimSpeed = 1;

	// Use this for initialization
	void Start ()
	{
		GetComponent<Animation>()[runAnimName].speed = runAnimSpeed;
	}
	
	public void Run()
	{
		GetComponent<Animation>().CrossFade(runAnimName);
	}
}
