/*
 * Marks a task, or one part of a multi-part task, as done when an object tagged "Player" touches
 * it. Start reads whether the main object's collider is a trigger, which decides whether
 * OnTriggerEnter or OnCollisionEnter handles contact. Both pass the tag to CheckCompletionTask. A
 * miniTaskNumber of -1 stands for the whole task. Any other value records one part, and the task
 * completes only when parts 1 to maxMiniTasks are all recorded in Controller. Start also hides
 * things whose progress is already recorded.
 */
using UnityEngine;

public class Task : MonoBehaviour {

	public int maxMiniTasks = 4;
	public int rewardValue = 1000;
	public GameObject particleEffect;
	public GameObject mainObject;
	public int taskNumber;
	public int miniTaskNumber;
	public string taskText;
	public bool canPlaySound = true;
	public AudioClip taskClip;
	public bool hideGameObjectOnCompletion;

	private bool isTrigger;

	private void Start () {

		// Without an assigned main object, the component's own object supplies the collider and is
		// the one hidden.
		if(mainObject == null){
			mainObject = this.gameObject;
		}

		// Box colliders are checked before sphere colliders. A mesh collider counts as a collision
		// even if it is set as a trigger. With none of the three, isTrigger stays false, so only
		// collisions complete the task.
		if(mainObject.GetComponent<BoxCollider>()){
			isTrigger = mainObject.GetComponent<BoxCollider>().isTrigger;
		}else if(mainObject.GetComponent<SphereCollider>()){
			isTrigger = mainObject.GetComponent<SphereCollider>().isTrigger;
		}else if(mainObject.GetComponent<MeshCollider>()){
			isTrigger = false;
		}

		// Restores saved state: a whole task already done loses its effect and map icon, and a
		// recorded part has its main object hidden.
		if(miniTaskNumber == -1 && Controller.IsTaskCompleted(taskNumber)){
			particleEffect.gameObject.SetActive(false);
			HideMapIcon();

			if(hideGameObjectOnCompletion){
				this.gameObject.SetActive(false);
			}
			this.GetComponent<Task>().enabled = false;
		}else if(Controller.IsMiniTaskCompleted(taskNumber, miniTaskNumber)){
			particleEffect.gameObject.SetActive(false);
			mainObject.SetActive(false);
		}
	}

	void OnTriggerEnter(Collider other){
		if(isTrigger){
			CheckCompletionTask(other.tag);
		}
	}

	void OnCollisionEnter(Collision other){
		if(!isTrigger){
			CheckCompletionTask(other.transform.tag);
		}
	}

	/// <summary>
	/// Records the task, shows its text, adds rewardValue to currency and passes the same reward to
	/// GameController, then removes the map icon.
	/// </summary>
	private void CompleteTask(){
		Controller.CompleteTask(taskNumber);
		GameController.SharedController().ShowTaskText(taskText);
		Controller.UpdateCurrency(rewardValue);
		GameController.SharedController().UpdateData(rewardValue, Constants.EnemyType.kEnemyNone, Constants.ExtraType.kExtraNone);
		this.GetComponent<Task>().enabled = false;
		HideMapIcon();

		if(hideGameObjectOnCompletion && this.GetComponent<BoxCollider>()){
			this.GetComponent<BoxCollider>().enabled = false;
		}
	}

	private void HideMapIcon(){
		if(this.GetComponent<bl_MiniMapItem>()){
			this.GetComponent<bl_MiniMapItem>().DestroyItem(true);
		}
	}

	private void CheckCompletionTask(string tag){
		if(tag.Equals("Player")){
			// The particle effect is hidden on any player contact, even when nothing new is
			// recorded.
			particleEffect.gameObject.SetActive(false);
			
			if(miniTaskNumber == -1){

				if(!Controller.IsTaskCompleted(taskNumber)){
					if(canPlaySound){
						GameController.SharedController().soundManager.PlayTaskSound(taskClip);
					}
					CompleteTask();
				}
			}else{
				if(!Controller.IsMiniTaskCompleted(taskNumber, miniTaskNumber)){
					Controller.CompleteMiniTask(taskNumber, miniTaskNumber);

					// Only this object's own BoxCollider is disabled, not the one on mainObject.
					if(hideGameObjectOnCompletion && this.GetComponent<BoxCollider>()){
						this.GetComponent<BoxCollider>().enabled = false;
					}

					bool completed = true;
					// Part numbers are checked from 1. With maxMiniTasks 4, parts 1, 2, 3 and 4
					// must all be recorded, so a part numbered 0 or 5 is stored but never counted.
					for(int index = 1; index <= maxMiniTasks; index++){
						if(!Controller.IsMiniTaskCompleted(taskNumber, index)){
							completed = false;
							break;
						}
					}

					if(completed){
						if(canPlaySound){
							GameController.SharedController().soundManager.PlayTaskSound(taskClip);
						}
						CompleteTask();
					}
				}
			}
		}
	}

	/// <summary>
	/// Reactivates the object only while its task is unrecorded.
	/// </summary>
	public void Activate(){
		if(!Controller.IsTaskCompleted (taskNumber)) {
			this.gameObject.SetActive (true);
		}
	}
}
