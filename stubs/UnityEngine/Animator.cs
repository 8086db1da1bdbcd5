// Stand-in for Unity's engine (UnityEngine): Animator, a state machine reduced to "the state of the last trigger".
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AnimatorControllerParameterType { Trigger = 9 }

	public class AnimatorControllerParameter
	{
		public string name { get; set; }
		public AnimatorControllerParameterType type { get; set; }
	}

	public struct AnimatorStateInfo
	{
		internal string m_Name;
		internal float m_Length;

		public float length { get { return m_Length; } }
		public bool IsName(string name) { return name == m_Name || name == "Base Layer." + m_Name; }
	}

	public class Animator : Behaviour
	{
		const float DefaultStateLength = 1f;

		List<AnimatorControllerParameter> m_Parameters = new List<AnimatorControllerParameter>();
		Dictionary<string, float> m_StateLengths = new Dictionary<string, float>();
		Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		string m_State = "";

		public AnimatorControllerParameter[] parameters { get { return m_Parameters.ToArray(); } }

		// a trigger the controller has moves to the state of the same name
		public void SetTrigger(string name)
		{
			if (m_Parameters.Exists(p => p.name == name)) m_State = name;
		}

		public void SetFloat(string name, float value) { m_Floats[name] = value; }
		public float GetFloat(string name)
		{
			float v;
			return m_Floats.TryGetValue(name, out v) ? v : 0f;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			float length;
			if (!m_StateLengths.TryGetValue(m_State, out length)) length = DefaultStateLength;
			return new AnimatorStateInfo { m_Name = m_State, m_Length = length };
		}

		// obsolete in Unity: stops playback of a recording, which never runs here
		public void Stop() { }

		// host-facing: the controller's parameters (triggers by name) and its states' lengths (1 s unless set)
		public void SetParameters(params string[] triggers)
		{
			m_Parameters.Clear();
			foreach (string t in triggers)
				m_Parameters.Add(new AnimatorControllerParameter { name = t, type = AnimatorControllerParameterType.Trigger });
		}

		public void SetStateLength(string state, float length) { m_StateLengths[state] = length; }
	}
}
