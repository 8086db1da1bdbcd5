/*
 * Shows the avatar in the catMats material whose index Controller stores, saves each new pick back
 * to Controller, and switches the model's Animator on or off.
 */
using UnityEngine;

public class EditPanel : MonoBehaviour {

	public Material[] catMats;
	public Renderer avatarRenderer;

	public Animator modelAnimator;

	// Use this for initialization
	void Start () {
		avatarRenderer.material = catMats[Controller.GetAvatarMatIndex ()];
	}

	public void MatButtonPressed(int index)
	{
		avatarRenderer.material = catMats[index];
		Controller.SetAvatarMatIndex (index);
	}

	public void StartAnimation()
	{
		modelAnimator.enabled = true;
	}

	public void StopAnimation()
	{
		modelAnimator.enabled = false;
	}
}
