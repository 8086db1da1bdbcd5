// Stand-in for Unity's engine (UnityEngine.SceneManagement): SceneManager loads the scenes the host registered.
using UnityEngine;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		public static void LoadScene(string sceneName) { Engine.s_PendingScene = sceneName; }
		public static Scene GetActiveScene() { return new Scene { name = Engine.s_ActiveScene }; }
	}
}
