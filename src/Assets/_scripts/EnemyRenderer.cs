/*
 * Turns an enemy's components off when its renderer leaves every camera's view, and back on when
 * it is seen again.
 */
using UnityEngine;

public class EnemyRenderer : MonoBehaviour {
	public Enemy parent;
	void OnBecameInvisible () {
		if(parent.Remove() == false){
			parent.EnableComponents(false, true);
		}
	}
	
	void OnBecameVisible () {
		if(parent){
			parent.EnableComponents(true, true);
		}
	}
}
