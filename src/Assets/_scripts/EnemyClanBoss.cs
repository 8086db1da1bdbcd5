/*
 * Handles an enemy clan boss that is identified by enemyClanNumber. CheckIfKilled hides the group
 * if Controller already reports the clan as dead, and otherwise shows its marker. Killed unlocks
 * the clan's dependent items and records the kill. When that was the last clan, it starts the
 * super-boss part; otherwise it plays the defeat sound and queues the next invasion.
 */
using UnityEngine;

public class EnemyClanBoss : MonoBehaviour {
	
	public GameObject myCompleteGroup;
	public int enemyClanNumber;
	public Task task;
	
	/// <summary>
	/// Cleared on the first call, so the attack sound plays once per instance.
	/// </summary>
	private bool canPlayBossAttackSound = true;
	
	public void PlayBossSound(){
		if(canPlayBossAttackSound){
			canPlayBossAttackSound = false;
			GameController.SharedController().soundManager.PlayBossAttackSound();
		}
	}
	
	public void CheckIfKilled(){
		if(Controller.IsEnemyClanKilled(enemyClanNumber)){
			HideMiniMapItem();
			myCompleteGroup.SetActive(false);
		}else{
			ShowMiniMapItem();
		}
	}
	
	/// <summary>
	/// Unlike EnemyBoss.Killed, items are unlocked here before the kill is recorded. The defeat
	/// sound plays only when clans remain.
	/// </summary>
	public void Killed(){
		CheckForTask();
		HideMiniMapItem();
		
		GameController.SharedController().dependentUnlocker.UnlockEnemyClanItem(enemyClanNumber);
		
		// True means every clan is now defeated, and that moves the game to the super-boss part.
		bool allDone = Controller.KillEnemyClan(enemyClanNumber);
		
		if(allDone){
			GameController.SharedController().soundManager.PlayAllClanBossesDefeatSound();
			Controller.SetMessageType(KTMessageType.kSuperBosses, false);
			GameController.SharedController().ShowInstructions();
			GameController.SharedController().workersController.ActivateSuperBosses();
			GameController.SharedController().ShowAchNotification("Part 3 Complete!!", 10);
			
			StartCoroutine(GameController.SharedController().ShowMessageAfterDelay("Part 4 : Here come the Super Bosses!!", 3f));
			GameController.SharedController().soundManager.PlayPartCompleteSound();
		}else{
			GameController.SharedController().soundManager.PlayClanBossDefeatSound();
			InvasionData invData = GameController.SharedController().messageController.GetNextInvasionDataForClan();
			Controller.SetMessageType(KTMessageType.kInvasion, true);
			GameController.SharedController().ShowInstructions();
			
			if(invData != null){
				// A positive invadingClanNumber is cast straight to Constants.EnemyType, so clan
				// numbers must line up with enum values. Zero or a negative value falls back to
				// invData.enemyType.
				if(invData.invadingClanNumber > 0)
					Controller.SetInvasion((Constants.EnemyType)invData.invadingClanNumber, invData.invasionNumber);
				else
					Controller.SetInvasion(invData.enemyType, invData.invasionNumber);
			}
				
			// Runs even when invData is null.
			GameController.SharedController().workersController.CheckForInvasion(15.0f);
		}
	
	
	}
	
	void CheckForTask(){
		if(task){
			task.Activate();	
		}
	}
	
	void HideMiniMapItem(){
		if(GetComponent<bl_MiniMapItem>()){
			GetComponent<bl_MiniMapItem>().DestroyItem(true);	
		}	
	}

	void ShowMiniMapItem(){
		if(GetComponent<bl_MiniMapItem>()){
			GetComponent<bl_MiniMapItem>().enabled = true;
		}	
	}	
	
}
