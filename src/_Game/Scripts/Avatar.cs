/*
 * Fills an icon and a name label, then shows the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class Avatar : MonoBehaviour
{
	public Image iconImage;
	public Text nameText;

	public void SetItems(Sprite icon, string name)
	{
		iconImage.sprite = icon;
		nameText.text = name;
		gameObject.SetActive(true);
	}
}
