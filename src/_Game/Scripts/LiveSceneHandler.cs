/*
 * On start, activates the object combination at Controller's current index, then has Controller
 * update that index.
 */
using UnityEngine;

public class LiveSceneHandler : MonoBehaviour
{
	public GameObject[] liveCombinations;
	

	// Use this for initialization
	void Start ()
	{
		int val = Controller.GetCombinationValue();

		liveCombinations[val].SetActive(true);

		Controller.UpdateCombinationValue();
	}
	

}
