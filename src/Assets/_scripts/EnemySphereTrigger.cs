/*
 * Component whose only member is an empty Start method.
 */
using UnityEngine;

public class EnemySphereTrigger : MonoBehaviour {

	void Start () {
	
	}
	
}
