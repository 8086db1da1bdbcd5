/*
 * Holds a fixed set of small enemies and one big enemy placed in the scene. Start activates the
 * small ones, and the provoke methods, called by EnemyTrigger, turn on rigidbody physics before
 * provoking.
 */
using UnityEngine;

public class EnemyCreatorPlace : MonoBehaviour {
	
	public Enemy[] smallEnemies;
	public Enemy bigEnemy;
	
	void Start () {
		foreach(Enemy enemy in smallEnemies){
			enemy.gameObject.SetActive(true);
		}
	}

	public void ProvokeSmallEnemies(){
		foreach(Enemy enemy in smallEnemies){
			// Physics is switched on before Provoked, so the enemy can move under forces.
			enemy.GetComponent<Rigidbody>().isKinematic = false;
			enemy.Provoked(false);
		}
	}
	
	public void ProvokeBigEnemy(){
		bigEnemy.GetComponent<Rigidbody>().isKinematic = false;
		bigEnemy.Provoked(false);
	}
	
}
