// Stand-in for iTween (Asset Store tweening plug-in): MoveTo over scaled time, then the onComplete message.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInOutQuad }

	float duration = 1f, elapsed;
	bool isLocal, started;
	float? toX, toY, toZ;
	Vector3 from, to;
	EaseType ease = EaseType.linear;
	GameObject onCompleteTarget;
	string onComplete;
	object onCompleteParams;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			hash[((string)args[i]).ToLower()] = args[i + 1];
		return hash;
	}

	/// <summary>
	/// Only the time, islocal, x, y, z, easetype and oncomplete keys are read; others such as delay
	/// are ignored. An unset ease stays linear here, while iTween's default ease is easeOutExpo.
	/// </summary>
	public static void MoveTo(GameObject target, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		if (args.ContainsKey("time")) tween.duration = Convert.ToSingle(args["time"]);
		if (args.ContainsKey("islocal")) tween.isLocal = (bool)args["islocal"];
		if (args.ContainsKey("x")) tween.toX = Convert.ToSingle(args["x"]);
		if (args.ContainsKey("y")) tween.toY = Convert.ToSingle(args["y"]);
		if (args.ContainsKey("z")) tween.toZ = Convert.ToSingle(args["z"]);
		if (args.ContainsKey("easetype")) tween.ease = (EaseType)args["easetype"];
		tween.onCompleteTarget = args.ContainsKey("oncompletetarget") ? (GameObject)args["oncompletetarget"] : target;
		tween.onComplete = args["oncomplete"] as string;
		tween.onCompleteParams = args["oncompleteparams"];
	}

	Vector3 Position
	{
		get { return isLocal ? transform.localPosition : transform.position; }
		set { if (isLocal) transform.localPosition = value; else transform.position = value; }
	}

	void Update()
	{
		if (!started)
		{
			started = true;
			from = Position;
			to = new Vector3(toX ?? from.x, toY ?? from.y, toZ ?? from.z);
		}
		elapsed += Time.deltaTime;
		float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
		if (ease == EaseType.easeInOutQuad)
			t = t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
		Position = from + (to - from) * t;
		if (elapsed < duration)
			return;
		Destroy(this);
		if (onComplete != null && onCompleteTarget != null)
			onCompleteTarget.SendMessage(onComplete, onCompleteParams, SendMessageOptions.DontRequireReceiver);
	}
}
