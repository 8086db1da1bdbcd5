/*
 * Holds scene references to helpers, bosses and invasion prefabs, and activates them when other
 * controllers ask. On Start it restores whatever the saved message type calls for. An invasion
 * reads the invasion data, waits, picks a matching prefab and hands it to a new
 * InvasionController, which spawns and tracks the enemies itself.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// A group of helpers sharing one category number.
/// </summary>
[System.Serializable]
public class HelperData
{
	public int category;
	public Helper[] workers;
}

public class InteractableItemsController : MonoBehaviour 
{
	public HelperData[] workerData;
	public HelperData[] soliderData;
	public Helper queen;
	public Enemy ant;
	public Enemy spider;
	public Enemy[] invadingEnemyPrefabs;
	public Enemy[] invadingClanPrefabs;
	public BossGroup[] bossGroups;
	public ClanGroup[] clanGroups;
	public GameObject[] superBossesGroups;

	void Start ()
	{
		KTMessageType message = Controller.GetMessageType ();

		if (message == KTMessageType.kBosses)
		{
			ActivateBoss (Controller.GetUnlockBoss ());
		}
		else if (message == KTMessageType.kClanBosses)
		{
			ActivateClanBoss (Controller.GetUnlockClanBoss ());
		}
		else if (message == KTMessageType.kSuperBosses)
		{
			ActivateSuperBosses ();
		}
		else if (message == KTMessageType.kInvasion)
		{
			CheckForInvasion (12.0f);
		}
	}

	/// <summary>
	/// A clan number below 1 picks the first ordinary prefab of the given type. Otherwise it picks
	/// the clan prefab whose object name ends in that digit; a name ending in 3 matches clan 3, and
	/// a name not ending in a digit parses to 0 and never matches. With no match, no invasion
	/// starts.
	/// </summary>
	private IEnumerator SetupInvasion (float delay, Constants.EnemyType type, int totalCount, int clanNumber)
	{
		yield return new WaitForSeconds (delay);
		Enemy prefabToSend = null;

		if (clanNumber < 1)
		{
			for (int i=0; i<invadingEnemyPrefabs.Length; i++)
			{
				Enemy enemy = invadingEnemyPrefabs [i];
				if (enemy.type == type)
				{
					prefabToSend = enemy;
					break;
				}
			}
		}
		else
		{
			for (int i=0; i<invadingClanPrefabs.Length; i++)
			{
				Enemy enemy = invadingClanPrefabs [i];
				
				string clanNameLast = enemy.transform.name.Substring (enemy.transform.name.Length-1, 1);
				int clanNum = 0;
				int.TryParse (clanNameLast, out clanNum);
				
				if (clanNum == clanNumber)
				{
					prefabToSend = enemy;
					break;
				}
			}
		}

		if (prefabToSend != null)
		{
			GameObject newGO = new GameObject ();
			newGO.name = "InvasionController";
			InvasionController invasionController = newGO.AddComponent <InvasionController> ();
			invasionController.Init (prefabToSend, totalCount);
		}
	}

	public void ActivateWorkers ()
	{
		for (int i=0; i<workerData.Length; i++)
		{
			// The numeric value of the message type is compared with each group's category, and
			// only the first matching group is shown.
			if ((int)Controller.GetMessageType () == workerData [i].category)
			{
				for (int j=0; j<workerData[i].workers.Length; j++)
				{
					workerData [i].workers [j].Show ();
				}

				break;
			}
		}
	}
	
	public void ActivateQueen ()
	{
		Controller.UnlockQueen ();
		GameController.SharedController ().uiController.SetupQueenSlider ();
		queen.Show ();
	}
	
	public void StartQueenMovement ()
	{
		queen.StartMoveTowardsHome ();
		Controller.MoveQueen ();
	}

	public void ActivateSoliders ()
	{
		int categoryNum = 0;

		// kSoliders1 and kSoliders2 pick the first and second soldier groups by array index, not
		// by their category field; any other message shows nothing.
		if (Controller.GetMessageType () == KTMessageType.kSoliders1)
		{
			categoryNum = 1;
		}
		else if (Controller.GetMessageType () == KTMessageType.kSoliders2)
		{
			categoryNum = 2;
		}

		if (categoryNum > 0)
		{
			for (int j=0; j<soliderData[categoryNum-1].workers.Length; j++)
			{
				soliderData [categoryNum - 1].workers [j].Show ();
			}
		}

	}

	public void MoveWorkersToCave (int workerCategory)
	{
		HelperData hData = null;
		
		// Only the first group with this category is sent home; if none matches, nothing happens.
		for (int i=0; i<workerData.Length; i++)
		{
			if (workerData[i].category == workerCategory)
			{
				hData = workerData[i];
				break;
			}
		}
		
		if (hData != null)
		{
			for (int j=0; j<hData.workers.Length; j++)
			{
				hData.workers[j].StartMoveTowardsHome ();
			}
		}
	}

	public void MakeWorkersWorkForQueen ()
	{
		for (int i=0; i<workerData.Length; i++)
		{
			for (int j=0; j<workerData[i].workers.Length; j++)
			{
				workerData[i].workers[j].WorkForQueen ();
			}
		}
	}

	public void ActivateAnt ()
	{
		ant.gameObject.SetActive (true);
		ant.Init (null);
	}

	public void ActivateSpider ()
	{
		spider.gameObject.SetActive (true);
		spider.Init (null);
	}

	public void ActivateBoss (Constants.EnemyBossType bossType)
	{
		for (int i=0; i<bossGroups.Length; i++)
		{
			if (bossGroups [i].GetBossType () == bossType)
			{
				bossGroups [i].gameObject.SetActive (true);
				break;
			}
		}
	}

	public void ActivateSuperBosses ()
	{
		for (int i=0; i<superBossesGroups.Length; i++)
		{
                superBossesGroups [i].SetActive (true);
		}
	}

	public void ActivateClanBoss (int clanNumber)
	{
		for (int i=0; i<clanGroups.Length; i++)
		{
			if (clanGroups [i].GetClanNumber () == clanNumber)
			{
				clanGroups [i].gameObject.SetActive (true);
				break;
			}
		}
	}

	public void CheckForInvasion (float delay)
	{
		// Does nothing when there is no invasion data; otherwise it logs the data and starts the
		// delayed setup. Start uses a 12-second delay when resuming an invasion.
		InvasionData iData = GameController.SharedController ().messageController.GetInvasionData ();

		if (iData != null)
		{
			print ("setup invasion for " + iData.enemyType + " clan= "+ iData.invadingClanNumber + " count= " + iData.invasionCount);
			StartCoroutine (SetupInvasion (delay, iData.enemyType, iData.invasionCount, iData.invadingClanNumber));
		}
	}
}
