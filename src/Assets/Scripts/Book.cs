/*
 * A collectable book that hides itself at start if it was already picked. Pick records it through
 * Controller, shows a found message (or the all-found one), removes its minimap marker and hides.
 */
using UnityEngine;

public class Book : MonoBehaviour
{
	public Constants.BookType type;
	public string bookName = "Book";

	void Start()
	{
		if(Controller.IsBookPicked(type))
		{
			gameObject.SetActive(false);
		}
	}

	public void Pick()
	{
		bool allFound = Controller.BookPicked(type);
		string text = "You found the " + bookName + "! Its power is now in the shop";
		if(allFound)
		{
			text = "You found all the Books!";
		}
		GameController.SharedController().ShowMessage(text, 3.0f);
		if(GetComponent<bl_MiniMapItem>())
		{
			GetComponent<bl_MiniMapItem>().DestroyItem(true);
		}
		gameObject.SetActive(false);
	}
}
