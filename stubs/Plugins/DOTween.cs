// Stand-in for DOTween (DG.Tweening, Asset Store tweening plug-in): Text.DOFade with OnComplete and SetDelay.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public abstract class Tween
	{
		internal UnityEngine.Object target;
		internal Func<float> getter;
		internal Action<float> setter;
		internal float startValue, endValue, duration, delay, elapsed;
		internal bool started;
		internal TweenCallback onComplete;

		// advances by dt; true once finished
		internal bool Step(float dt)
		{
			if (delay > 0f)
			{
				delay -= dt;
				if (delay > 0f) return false;
				dt = -delay;
				delay = 0f;
			}
			if (!started)
			{
				started = true;
				startValue = getter();
			}
			elapsed += dt;
			float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
			setter(startValue + (endValue - startValue) * t * (2f - t));
			return t >= 1f;
		}
	}

	public class Tweener : Tween
	{
	}

	public static class TweenSettingsExtensions
	{
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}

		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			t.delay = delay;
			return t;
		}
	}

	public static class DOTweenModuleUI
	{
		public static Tweener DOFade(this Text target, float endValue, float duration)
		{
			Tweener tween = new Tweener { target = target, endValue = endValue, duration = duration };
			tween.getter = () => target.color.a;
			tween.setter = a => { Color c = target.color; c.a = a; target.color = c; };
			DOTweenRunner.Add(tween);
			return tween;
		}
	}

	// runs the tweens on a GameObject created on demand (scaled time, as DOTween's default)
	class DOTweenRunner : MonoBehaviour
	{
		static DOTweenRunner instance;
		readonly List<Tween> tweens = new List<Tween>();

		internal static void Add(Tween tween)
		{
			if (instance == null)
				instance = new GameObject("[DOTween]").AddComponent<DOTweenRunner>();
			instance.tweens.Add(tween);
		}

		void Update()
		{
			foreach (Tween tween in tweens.ToArray())
			{
				if (tween.target == null)
				{
					tweens.Remove(tween);
				}
				else if (tween.Step(Time.deltaTime))
				{
					tweens.Remove(tween);
					if (tween.onComplete != null) tween.onComplete();
				}
			}
		}
	}
}
