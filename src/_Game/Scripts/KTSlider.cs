/*
 * Turns a UI Slider into a draining bar that raises one-shot events when it empties or falls below
 * 30% or 20% of its range. Init sets the range to 0..val and fills it. Decrement and Increment
 * change the value and clamp it. Flags keep each event from firing again until the value climbs
 * back above that threshold; the empty event is re-armed only by Refill.
 */
using UnityEngine;
using UnityEngine.UI;

public class KTSlider : MonoBehaviour
{
	public delegate void KTSliderDelegate();
	public event KTSliderDelegate SliderEmpty;
	public event KTSliderDelegate SliderLessThan20;
	public event KTSliderDelegate SliderLessThan30;


	Slider slider;
	bool hasCalledLessThan20Delegate;
	bool hasCalledLessThan30Delegate;
	bool hasCalledEmptyDelegate;


	// Use this for initialization
	void Start ()
	{
		AssignSlider();
	}

	void AssignSlider()
	{
		if(slider == null)
		{
			slider = GetComponent<Slider>();
		}
	}

	public void Init(float val)
	{
		AssignSlider();
		slider.minValue = 0;
		slider.maxValue = val;
		slider.value = val;
	}

	public void DecrementSliderValue(float val)
	{
		slider.value -= val;

		if(slider.value <= slider.minValue)
		{
			
			slider.value = slider.minValue;
			if(SliderEmpty != null && !hasCalledEmptyDelegate)
			{
				hasCalledEmptyDelegate = true;
				SliderEmpty();
			}
		}
		else if(slider.value < Fraction(0.3f) && SliderLessThan30 != null && !hasCalledLessThan30Delegate)
		{
			SliderLessThan30();
			hasCalledLessThan30Delegate = true;
		}
		else if(slider.value < Fraction(0.2f) && SliderLessThan20 != null && !hasCalledLessThan20Delegate)
		{
			SliderLessThan20();
			hasCalledLessThan20Delegate = true;
		}
	}

	public void IncrementSliderValue(float val)
	{
		slider.value += val;

		if(slider.value > slider.maxValue)
		{
			slider.value = slider.maxValue;
		}


		if(slider.value > Fraction(0.2f) && hasCalledLessThan20Delegate)
		{
			hasCalledLessThan20Delegate = false;
		}
		if(slider.value > Fraction(0.3f) && hasCalledLessThan30Delegate)
		{
			hasCalledLessThan30Delegate = false;
		}

	}

	float Fraction(float part)
	{
		// Converts a fraction of the range into a slider value; on a 0..200 bar, part 0.2 gives
		// 40.
		return slider.minValue + (slider.maxValue - slider.minValue) * part;
	}

	public void IncrementCurrentHealth(float healVal)
	{
		// Heals by a fraction of the current value rather than of the maximum: at value 50,
		// healVal 0.1 adds 5.
		IncrementSliderValue(slider.value * healVal);
	}

	public void Refill()
	{
		slider.value = slider.maxValue;
		hasCalledLessThan20Delegate = false;
		hasCalledLessThan30Delegate = false;
		hasCalledEmptyDelegate = false;
	}

}
