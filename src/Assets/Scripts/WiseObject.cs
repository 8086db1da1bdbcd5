/*
 * Shows one tip, chosen by Controller.GetWiseIndex, for tipTime seconds and plays the wise sound.
 * With no tips it does nothing.
 */
using UnityEngine;

public class WiseObject : MonoBehaviour
{
	public string[] tips;
	public float tipTime = 5.0f;

	public void PresentTip()
	{
		if(tips.Length == 0)
		{
			return;
		}
		GameController.SharedController().ShowTipText(tips[Controller.GetWiseIndex(tips.Length)], tipTime);
		GameController.SharedController().soundManager.PlayWiseSound();
	}
}
