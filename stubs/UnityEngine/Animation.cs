// Stand-in for Unity's engine (UnityEngine): the legacy Animation component, its clips and states; nothing moves.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		// settable here (imported from the model in Unity)
		public float length { get; set; } = 1f;
	}

	public class AnimationState
	{
		public string name { get; set; }
		public AnimationClip clip { get; internal set; }
		public float speed { get; set; } = 1f;
	}

	public class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> m_States = new List<AnimationState>();
		string m_Playing;

		public AnimationState this[string name] { get { return m_States.Find(s => s.name == name); } }
		/// <summary>
		/// Only the last state played counts as playing here, and it never ends; in Unity a
		/// non-looping state stops at its clip's end.
		/// </summary>
		public bool IsPlaying(string name) { return m_Playing == name; }

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState state = this[newName];
			if (state == null) m_States.Add(state = new AnimationState { name = newName });
			state.clip = clip;
		}

		public AnimationClip GetClip(string name)
		{
			AnimationState state = this[name];
			return state != null ? state.clip : null;
		}

		public bool Play(string animation)
		{
			if (this[animation] == null)
			{
				Debug.LogError("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			m_Playing = animation;
			return true;
		}

		/// <summary>
		/// Switches at once with no blend, unlike Unity's CrossFade, which fades over 0.3 s by
		/// default.
		/// </summary>
		public void CrossFade(string animation) { Play(animation); }

		public IEnumerator GetEnumerator() { return m_States.GetEnumerator(); }
	}
}
