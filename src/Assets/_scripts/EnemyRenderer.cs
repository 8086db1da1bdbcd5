using UnityEngine;

public class EnemyRenderer : MonoBehaviour {
	public Enemy parent;
	void OnBecameInvisible () {
		bool state = parent.Remove();
		if(state == false){
			parent.EnableComponents(false, true);
		}
	}
	
	void OnBecameVisible () {
		if(parent){
			parent.EnableComponents(true, true);
		}
	}
}
