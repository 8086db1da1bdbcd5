/*
 * Plays a menu chase. After chaseStartDelay seconds this object starts its run animation at
 * runSpeed, and callEnemyDelay seconds later it tells the enemy to run.
 */
using UnityEngine;
using System.Collections;

public class MenuPlayer : MonoBehaviour
{
	public MenuEnemy enemy;
	public string runAnimName;

	public float chaseStartDelay = 0.5f;
	public float callEnemyDelay = 3;
	public float runSpeed = 1;

	// Use this for initialization
	void Start ()
	{
		GetComponent<Animation>()[runAnimName].speed = runSpeed;
		StartCoroutine(Chase());
	}

	IEnumerator Chase()
	{
		yield return new WaitForSeconds(chaseStartDelay);
		GetComponent<Animation>().Play(runAnimName);
		StartCoroutine(CallEnemy());
	}

	IEnumerator CallEnemy()
	{
		yield return new WaitForSeconds(callEnemyDelay);
		enemy.Run();
	}
}
