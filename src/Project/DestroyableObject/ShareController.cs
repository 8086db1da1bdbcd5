using UnityEngine;
using System.Runtime.InteropServices;
/// <summary>
/// script fot managing share
/// </summary>
public class ShareController : MonoBehaviour {

	#region singleton class
	private static ShareController sharedInstance;
	#endregion

	#region Interface functions to plugin
	/// <summary>
	/// "__Internal" binds to natively linked iOS code, which is why the call below is
	/// platform-guarded.
	/// </summary>
	[DllImport ("__Internal")]
	static extern void showShareView (string gameobjectName, string message);
	#endregion
	void Awake () {
		// The first instance to wake becomes the shared one. Later instances remain but are never
		// returned.
		if(sharedInstance == null) {
			sharedInstance = this;
		}
	}

	// Use this for initialization
	void Start () {
	}
	
	#region getting singleton object
	/// <summary>
	/// Gets the current shared controller object.
	/// </summary>
	/// <returns>The controller.</returns>
	public static ShareController SharedController() {
		return sharedInstance;
	}
	#endregion
	
	#region Share
	/// <summary>
	/// Shows the share view.
	/// </summary>
	/// <param name="message">Message.</param>
	public void ShowView(string message) {
		// On every other platform this does nothing.
		if(Application.platform == RuntimePlatform.IPhonePlayer) {
			showShareView(this.gameObject.name, message);
		}
	}
	#endregion
}
