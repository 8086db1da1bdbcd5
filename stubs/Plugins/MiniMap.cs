// Stand-in for UGUI MiniMap (Asset Store plug-in by Lovatto): an icon object per item, no drawing.
using UnityEngine;
using UnityEngine.UI;

public enum ItemEffect { None = 2 }

public class bl_MiniMap : MonoBehaviour
{
}

public class bl_MiniMapItem : MonoBehaviour
{
	public GameObject GraphicPrefab;
	public Sprite Icon;
	public float Size = 20f;
	public bool OffScreen = true;
	public bool isInteractable = true;
	public float BorderOffScreen = 0.01f;
	public float OffScreenSize = 10f;
	public ItemEffect m_Effect = ItemEffect.None;

	GameObject icon;
	bool iconDestroyed;

	void Start()
	{
		icon = GraphicPrefab != null ? Instantiate(GraphicPrefab) : new GameObject();
		icon.name = "MiniMapIcon " + gameObject.name;
		Image image = icon.GetComponent<Image>();
		if (image != null) image.sprite = Icon;
		icon.SetActive(enabled && !iconDestroyed);
	}

	void OnEnable()
	{
		if (icon != null) icon.SetActive(true);
	}

	void OnDisable()
	{
		if (icon != null) icon.SetActive(false);
	}

	/// <summary>
	/// This stub ignores immediate and removes the icon at once; the plug-in fades the icon out
	/// first when immediate is false.
	/// </summary>
	public void DestroyItem(bool immediate)
	{
		iconDestroyed = true;
		if (icon != null) Destroy(icon);
		icon = null;
	}

	void OnDestroy()
	{
		if (icon != null) Destroy(icon);
	}
}
