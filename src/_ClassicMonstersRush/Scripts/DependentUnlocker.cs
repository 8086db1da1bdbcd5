/*
 * Shows or hides world groups and their minimap markers according to the boss and enemy-clan kills
 * that Controller records. Shortly after start, UpdateStartingStates sets every configured group
 * once from saved progress. A clan's own group shows while the clan is alive, and its super-boss
 * groups show after the clan dies until each boss is killed. A boss's own group shows while the
 * boss is alive, and its unlock group shows after it dies until the linked clan is killed. The
 * unlock methods reveal groups after scheduleTimeInMinutes instead, and pending reveals stop on
 * destroy.
 */
using System;
using System.Collections;
using UnityEngine;

public class DependentUnlocker : MonoBehaviour
{
	public DependentBossObject[] dependentBossItems;
	public DependentEnemyClanObject[] dependentEnemyClanItems;
	public float scheduleTimeInMinutes = 10;

	private void Start()
	{
		Invoke("UpdateStartingStates", 0.25f);
	}

	private void OnDestroy()
	{
		StopAllCoroutines();
	}

	/// <summary>
	/// Each group and its minimap marker are switched together, so the map matches what is active
	/// in the world.
	/// </summary>
	private void EnableItems(GameObject mainGroup, bl_MiniMapItem mapItem, bool enable)
	{
		mainGroup.SetActive(enable);
		mapItem.enabled = enable;
	}

	IEnumerator ScheduleUnlocking(GameObject mainGroup, bl_MiniMapItem mapItem)
	{
		// Minutes are scaled to seconds; the default of 10 waits 600 seconds.
		yield return new WaitForSeconds(scheduleTimeInMinutes * 60);
		EnableItems(mainGroup, mapItem, true);
		yield break;
	}

	private void UpdateStartingStates()
	{
		//Enemy clan Items
		for (int i = 0; i < dependentEnemyClanItems.Length; i++)
		{
			DependentEnemyClanObject currentObject = dependentEnemyClanItems[i];

			bool shouldShowMyGroup = false;
			if (Controller.IsEnemyClanKilled(currentObject.myClanNumber))
			{				
				//My group
				shouldShowMyGroup = false;

				//i know it s O(n * n * n) but its garbage data where the size of each array is <= 10.
				
				for (int bossIndex = 0; bossIndex < currentObject.superBossData.Length; bossIndex++)
				{
					bool shouldShow = true;
					if (Controller.IsSuperBossKilled(currentObject.superBossData[bossIndex].dependentType))
					{
						shouldShow = false;
					}
					EnableItems(currentObject.superBossData[bossIndex].mainGroup, currentObject.superBossData[bossIndex].mapItem, shouldShow);
				}

			}
			else
			{
				//I am not defeated
				shouldShowMyGroup = true;

				for (int bossIndex = 0; bossIndex < currentObject.superBossData.Length; bossIndex++)
				{
					EnableItems(currentObject.superBossData[bossIndex].mainGroup, currentObject.superBossData[bossIndex].mapItem, false);
				}
			}

			EnableItems(currentObject.myGroup, currentObject.myMapItem, shouldShowMyGroup);

		}

		//BossItems
		for (int i = 0; i < dependentBossItems.Length; i++)
		{
			DependentBossObject currentObject = dependentBossItems[i];

			bool shouldShowMyGroup = false;
			bool shouldShowUnlockedGroup = false;

			if (Controller.IsBossKilled(currentObject.myBossType))//My Boss is killed
			{
				//Unlock group
				shouldShowUnlockedGroup = true;

				if (Controller.IsEnemyClanKilled(currentObject.unlockEnemyClanNumber))
				{
					shouldShowUnlockedGroup = false;
				}

				//My group
				shouldShowMyGroup = false;
			}
			else
			{
				//My group
				shouldShowMyGroup = true;
			
				shouldShowUnlockedGroup = false;
			}

			EnableItems(currentObject.myGroup, currentObject.myMapItem, shouldShowMyGroup);
			EnableItems(currentObject.unlockGroup, currentObject.unlockMapItem, shouldShowUnlockedGroup);
		}
	}

	public void UnlockBossItem(Constants.EnemyBossType bossType)
	{

		for (int i = 0; i < dependentBossItems.Length; i++)
		{
			DependentBossObject currentObject = dependentBossItems[i];
			if (currentObject.myBossType == bossType)
			{
				// Only the first entry whose myBossType matches is scheduled; the break skips
				// later entries with the same boss.
				StartCoroutine(ScheduleUnlocking(currentObject.unlockGroup, currentObject.unlockMapItem));
				break;
			}
		}
	}
	public void UnlockEnemyClanItem(int clanNumber)
	{
		for (int i = 0; i < dependentEnemyClanItems.Length; i++)
		{
			DependentEnemyClanObject currentObject = dependentEnemyClanItems[i];
			if (currentObject.myClanNumber == clanNumber)
			{
				for (int bossIndex = 0; bossIndex < currentObject.superBossData.Length; bossIndex++)
				{
					// Only the first entry with this clan number is used, and each of its
					// super-boss groups gets its own timer of the same length.
					StartCoroutine(ScheduleUnlocking(currentObject.superBossData[bossIndex].mainGroup, currentObject.superBossData[bossIndex].mapItem));
				}
				break;
			}
		}
	}
}

/// <summary>
/// Inspector-set link from one boss to its own group and to the group revealed once it is killed,
/// which hides again after clan unlockEnemyClanNumber is killed.
/// </summary>
[Serializable]
public class DependentBossObject
{
	public Constants.EnemyBossType myBossType;
	public GameObject myGroup;
	public bl_MiniMapItem myMapItem;
	public int unlockEnemyClanNumber;
	public GameObject unlockGroup;
	public bl_MiniMapItem unlockMapItem;
}

/// <summary>
/// One group that a clan's defeat makes available; it hides once the boss named by dependentType is
/// killed.
/// </summary>
[Serializable]
public class SuperBossData
{
	public GameObject mainGroup;
	public bl_MiniMapItem mapItem;
	public Constants.EnemyBossType dependentType;
}

/// <summary>
/// A clan's own group, plus the super-boss groups that become available after the clan is killed.
/// </summary>
[Serializable]
public class DependentEnemyClanObject
{
	public int myClanNumber;
	public GameObject myGroup;
	public bl_MiniMapItem myMapItem;
	public SuperBossData[] superBossData;
}
