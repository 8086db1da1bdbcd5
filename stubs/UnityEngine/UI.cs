// Stand-in for Unity's engine (UnityEngine.UI, UnityEngine.Events): UI components and events, no drawing.
namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	// only runtime listeners, which Instantiate does not copy (as in Unity)
	public class UnityEvent
	{
		UnityAction m_Calls;

		public void AddListener(UnityAction call) { m_Calls += call; }
		public void Invoke() { if (m_Calls != null) m_Calls(); }
	}

	public class UnityEvent<T0>
	{
		UnityAction<T0> m_Calls;

		public void AddListener(UnityAction<T0> call) { m_Calls += call; }
		public void Invoke(T0 arg0) { if (m_Calls != null) m_Calls(arg0); }
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Graphic : MonoBehaviour
	{
		public Color color { get; set; } = Color.white;
	}

	public class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		public string text { get; set; } = "";
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite { get; set; }
	}

	public class Selectable : MonoBehaviour
	{
		/// <summary>
		/// Only this flag counts here; in Unity a parent CanvasGroup that is not interactable also
		/// makes IsInteractable false.
		/// </summary>
		public bool interactable { get; set; } = true;
		public bool IsInteractable() { return interactable; }
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

		// host-facing: a click as the event system delivers it (ignored when inactive or not interactable)
		public void Press()
		{
			if (isActiveAndEnabled && IsInteractable()) onClick.Invoke();
		}
	}

	public class Toggle : Selectable
	{
		public class ToggleEvent : UnityEvent<bool> { }

		bool m_IsOn = true;
		public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value) return;
				m_IsOn = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }

		float m_MinValue, m_MaxValue = 1f, m_Value;
		public SliderEvent onValueChanged { get; set; } = new SliderEvent();

		public float minValue { get { return m_MinValue; } set { if (m_MinValue != value) { m_MinValue = value; Set(m_Value); } } }
		public float maxValue { get { return m_MaxValue; } set { if (m_MaxValue != value) { m_MaxValue = value; Set(m_Value); } } }
		public float value { get { return m_Value; } set { Set(value); } }

		void Set(float input)
		{
			float v = input < m_MinValue ? m_MinValue : input > m_MaxValue ? m_MaxValue : input;
			if (v == m_Value) return;
			m_Value = v;
			onValueChanged.Invoke(v);
		}
	}

	public class InputField : Selectable
	{
		public class SubmitEvent : UnityEvent<string> { }

		string m_Text = "";
		public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();

		public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
	}
}
