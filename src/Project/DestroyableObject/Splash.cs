/*
 * Waits one second, frees unused assets, then loads the gameplay scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Splash : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Invoke("LoadGame", 1f);
	}

	void LoadGame()
	{
		Resources.UnloadUnusedAssets();
		SceneManager.LoadScene ("GamePlayScene");
	}
}
