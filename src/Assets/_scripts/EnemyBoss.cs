/*
 * Handles the defeat of a normal or super boss and keeps its mini-map marker and whole group in
 * step with the kill state that Controller stores. CheckIfKilled asks Controller whether this boss
 * type is already dead, using the check for its category, then either hides the group or enables
 * the marker. Killed runs the optional task, removes the marker and records the kill. The result
 * of that record decides whether the game moves on to the clan-boss part, starts a new invasion,
 * or closes out the super bosses.
 */
using UnityEngine;

public class EnemyBoss : MonoBehaviour {
	
	public GameObject myCompleteGroup;
	public Constants.BossCategory bossCategory;
	public Constants.EnemyBossType bossType;
	public Task task;
	
	/// <summary>
	/// Set to false on the first PlayBossSound call and never reset here, so each instance plays
	/// the attack sound at most once.
	/// </summary>
	private bool canPlayBossAttackSound = true;
	
	/// <summary>
	/// Called only by CheckIfKilled for a boss that is already recorded as dead; it removes the
	/// marker first, then deactivates the whole group.
	/// </summary>
	void HideMeAndUnlockDependentItems(){
		HideMiniMapItem();
		myCompleteGroup.SetActive(false);
	}
	
	public void PlayBossSound(){
		if(canPlayBossAttackSound){
			canPlayBossAttackSound = false;
			GameController.SharedController().soundManager.PlayBossAttackSound();
		}
	}
	
	public void CheckIfKilled(){
		// Lets the marker be enabled only for a boss that is still alive.
		bool itemHidden = false;
		
		// Any category other than kBossNormal goes through the super-boss kill check.
		if(bossCategory == Constants.BossCategory.kBossNormal){
			if(Controller.IsBossKilled(bossType)){
				HideMeAndUnlockDependentItems();
				itemHidden = true;
			}
		}else{
			if(Controller.IsSuperBossKilled(bossType)){
				HideMeAndUnlockDependentItems();
				itemHidden = true;
			}
		}
		
		if(!itemHidden){
			ShowMiniMapItem();
		}
	}
	
	/// <summary>
	/// Order matters: the task and the marker are dealt with before Controller records the kill.
	/// Dependent items are unlocked last, after the sounds, whichever branch runs.
	/// </summary>
	public void Killed(){
		CheckForTask();
		HideMiniMapItem();
		
		if(bossCategory == Constants.BossCategory.kBossNormal){
			
			GameController.SharedController().ShowBossAlert();
			// A true result leads to the clan-boss part and a false one to the next invasion.
			bool clanDone = Controller.KillBoss(bossType);
			
			if(clanDone){
				Controller.SetMessageType(KTMessageType.kClanBosses, false);
				GameController.SharedController().ShowInstructions();
				Controller.SetUnlockClanBoss(1);
				GameController.SharedController().workersController.ActivateClanBoss(1);
				GameController.SharedController().ShowAchNotification("Part 2 Complete!!", 10);
				
				// The delayed message runs as a coroutine on this component, so it stops if this
				// object is deactivated within the 3 seconds.
				StartCoroutine(GameController.SharedController().ShowMessageAfterDelay("Part 3 : Defeat the Bee Clans!!", 3f));
				GameController.SharedController().soundManager.PlayPartCompleteSound();
			
			}else{
				// If no invasion data comes back, no invasion is set, but CheckForInvasion is
				// still scheduled with the same 15-second value.
				InvasionData invData = GameController.SharedController().messageController.GetNextInvasionData();
				Controller.SetMessageType(KTMessageType.kInvasion, true);
				GameController.SharedController().ShowInstructions();
				
				if(invData != null)
					Controller.SetInvasion(invData.enemyType, invData.invasionNumber);
					
				GameController.SharedController().workersController.CheckForInvasion(15.0f);
			}
		}else{
			GameController.SharedController().ShowSuperBossAlert();
			bool allDone = Controller.KillSuperBoss(bossType);
			
			if(allDone){
				// Runs only after the last super boss is recorded. The instructions are shown and
				// their text is then hidden straight away.
				Controller.IncrementMessageType(KTMessageType.kNone);
				GameController.SharedController().ShowInstructions();
				GameController.SharedController().uiController.HideInstructionsText();
			}
				
		}
		
		// Plays for both categories. On the clan-done path it sounds together with the
		// part-complete sound.
		GameController.SharedController().soundManager.PlayClanBossDefeatSound();
		
		//Item Unlocker
		GameController.SharedController().dependentUnlocker.UnlockBossItem(bossType);
	}
	
	void CheckForTask(){
		if(task){
			task.Activate();	
		}
	}
	
	/// <summary>
	/// Does nothing when the object has no bl_MiniMapItem. Hiding destroys the item, while
	/// ShowMiniMapItem only enables the component.
	/// </summary>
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
