using UnityEngine;

public class Food : MonoBehaviour
{
	public void Pick()
	{
		EnableBody(false);
	}

	public void Drop()
	{
		EnableBody(true);
	}

	public void RemoveMapItem()
	{
		if(GetComponent<bl_MiniMapItem>())
		{
			GetComponent<bl_MiniMapItem>().DestroyItem(true);
		}
	}

	// A carried mushroom neither falls nor touches; dropped, it is found again by the player's trigger
	void EnableBody(bool enable)
	{
		if(GetComponent<Collider>())
		{
			GetComponent<Collider>().enabled = enable;
		}
		if(GetComponent<Rigidbody>())
		{
			GetComponent<Rigidbody>().isKinematic = !enable;
		}
	}
}
