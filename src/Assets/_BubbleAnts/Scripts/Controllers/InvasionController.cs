/*
 * Spawns a set number of invading enemies behind the player, five seconds apart, and counts their
 * deaths. When every spawned enemy has died it unlocks and activates a boss or clan boss, then
 * destroys itself. Init must run first: it stores totalCount and starts AddEnemies, which
 * subscribes UpdateDeathCount to each enemy's OnDeath.
 */
using UnityEngine;
using System.Collections;

public class InvasionController : MonoBehaviour 
{
	private int totalCount;
	private int deathCount;

	void Start () 
	{
	}

	private void UpdateDeathCount (InvadingEnemy enemy)
	{
		// The dead enemy is reparented so that Destroy on this object does not take it along.
		// Unsubscribing makes sure a repeated death call is not counted twice.
		enemy.transform.parent = transform.root.parent;
		enemy.OnDeath -= UpdateDeathCount;
		deathCount++;

		if (deathCount >= totalCount)
		{
			if (Controller.AreAllBossesDefeated ())
			{
				Controller.SetMessageType (KTMessageType.kClanBosses, true);
				GameController.SharedController ().ShowInstructions ();
				int cNum = GameController.SharedController ().messageController.GetNextClanNumber ();
				Controller.SetUnlockClanBoss (cNum);
				GameController.SharedController ().workersController.ActivateClanBoss (cNum);
			}
			else
			{
				Controller.SetMessageType (KTMessageType.kBosses, true);
				GameController.SharedController ().ShowInstructions ();
				Constants.EnemyBossType bossType = GameController.SharedController ().messageController.GetNextBossType ();
				Controller.SetUnlockBoss (bossType);
				GameController.SharedController ().workersController.ActivateBoss (bossType);
			}
			
			Destroy (gameObject);
		}
	}

	/// <summary>
	/// Each enemy gets a sideways slot by index (1 to 6, 0.2 apart); any other index stays at x 0.
	/// Example: enemy 2 with zPosDiff 4 sits at player-local (-2, 0, -4), and its y is then
	/// replaced.
	/// </summary>
	private Vector3 GetEnemyPosition (float zPosDiff, float yPos, int enemyNum)
	{
		float xPosDiff = 0.0f;

		switch (enemyNum)
		{
		case 1:
			xPosDiff = -0.7f;
			break;
		case 2:
			xPosDiff = -0.5f;
			break;
		case 3:
			xPosDiff = -0.3f;
			break;
		case 4:
			xPosDiff = -0.1f;
			break;
		case 5:
			xPosDiff = 0.1f;
			break;
		case 6:
			xPosDiff = 0.3f;
			break;
		}
		
		Vector3 placePos = GameController.SharedController ().player.transform.TransformPoint (new Vector3 (xPosDiff, 0.0f, -1.0f)*zPosDiff);
		placePos.y = yPos;
		return placePos;
	}

	private IEnumerator AddEnemies (Enemy enemyPrefab)
	{
		for (int i=1; i<=totalCount; i++)
		{
			Enemy newEnemy = Instantiate (enemyPrefab);
			newEnemy.Reset ();
			newEnemy.EnableComponents (true, false);
			newEnemy.gameObject.SetActive (true);
			newEnemy.isColliderTriggerEnemy = true;
			newEnemy.canColliderTriggerEnemyBeAttacked = true;

			Vector3 pos = GetEnemyPosition (GameController.SharedController ().enemyGenerator.placementDifference * 0.25f, GameController.SharedController ().player.transform.position.y + 5.0f, i);
			RaycastHit hit;
			// The spawn point, raised 5 units above the player, is dropped onto the first surface
			// below it; if nothing is hit, the raised point is used.
			if (Physics.Raycast (pos, Vector3.down, out hit))
			{
				newEnemy.transform.position = hit.point;
			}
			else
			{
				newEnemy.transform.position = pos;
			}

			InvadingEnemy ie = newEnemy.gameObject.AddComponent <InvadingEnemy> ();
			ie.OnDeath += UpdateDeathCount;
			newEnemy.transform.parent = transform;

			yield return new WaitForSeconds (5.0f);
		}
	}

	public void Init (Enemy enemyPrefab, int totalCount)
	{
		this.totalCount = totalCount;
		StartCoroutine (AddEnemies (enemyPrefab));
	}
}
