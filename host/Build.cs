// Host helpers: build scene objects in code, as the Unity editor would have set them up.
using System;
using UnityEngine;
using UnityEngine.UI;

public static class Build
{
	/// <summary>
	/// Creates a named object, optionally parented, placed at a local position, tagged and put on a
	/// layer. The layer is always written, so leaving it out puts the object on layer 0.
	/// </summary>
	public static GameObject Obj(string name, Transform parent = null, Vector3? pos = null, string tag = null, int layer = 0)
	{
		var go = new GameObject(name);
		// Because worldPositionStays is false, the new object keeps its local pose under the
		// parent instead of being adjusted to hold a world pose.
		if (parent != null) go.transform.SetParent(parent, false);
		if (pos.HasValue) go.transform.localPosition = pos.Value;
		if (tag != null) go.tag = tag;
		go.layer = layer;
		return go;
	}

	/// <summary>
	/// Adds the component and runs init on it before returning it, so callers can add a component
	/// and fill its fields in one expression.
	/// </summary>
	public static T Add<T>(GameObject go, Action<T> init = null) where T : Component
	{
		var c = go.AddComponent<T>();
		init?.Invoke(c);
		return c;
	}

	// A child object holding one component T (UI elements and the like).
	public static T Child<T>(string name, Transform parent, Action<T> init = null) where T : Component
	{
		return Add(Obj(name, parent), init);
	}

	public static Text Text(string name, Transform parent, string value = "")
	{
		return Child<Text>(name, parent, t => t.text = value);
	}

	public static Image Image(string name, Transform parent, string sprite = null)
	{
		// The sprite is assigned only when a name is given. Otherwise the Image keeps whatever
		// sprite it starts with.
		return Child<Image>(name, parent, i => { if (sprite != null) i.sprite = Sprite(sprite); });
	}

	public static Button Button(string name, Transform parent)
	{
		return Child<Button>(name, parent);
	}

	public static Slider Slider(string name, Transform parent, float min = 0, float max = 1, float value = 0)
	{
		return Child<Slider>(name, parent, s => { s.minValue = min; s.maxValue = max; s.value = value; });
	}

	public static Toggle Toggle(string name, Transform parent, bool isOn = false)
	{
		return Child<Toggle>(name, parent, t => t.isOn = isOn);
	}

	public static InputField Input(string name, Transform parent, string value = "")
	{
		return Child<InputField>(name, parent, f => f.text = value);
	}

	// A legacy Animation holding one clip of the given length per name.
	public static Animation Animation(GameObject go, float length, params string[] clips)
	{
		var anim = Add<Animation>(go);
		// Every clip gets the same length and is registered under its own name, so the clip names
		// double as the names to play.
		foreach (var c in clips) anim.AddClip(new AnimationClip { name = c, length = length }, c);
		return anim;
	}

	/// <summary>
	/// The length is in seconds.
	/// </summary>
	public static AudioClip Clip(string name, float length = 1f) { return AudioClip.Create(name, length); }

	public static Sprite Sprite(string name) { return new Sprite { name = name }; }

	public static Material Material(string name) { return new Material { name = name }; }

	public static AudioSource Audio(GameObject go, string clipName, float length = 1f, bool loop = false)
	{
		// A null clipName leaves the source without a clip. Setting playOnAwake to false keeps the
		// source silent until something calls Play.
		return Add<AudioSource>(go, a => { a.clip = clipName == null ? null : Clip(clipName, length); a.loop = loop; a.playOnAwake = false; });
	}
}
