// Stand-in for Energy Bar Toolkit (Asset Store plug-in): a bar keeping its values and colour, no drawing.
using UnityEngine;

namespace EnergyBarToolkit
{
	public class EnergyBar : MonoBehaviour
	{
		public int valueMax = 100;
		public int valueCurrent = 50;

		public void SetValueMax(int max)
		{
			valueMax = max;
			valueCurrent = Mathf.Clamp(valueCurrent, 0, valueMax);
		}

		public void SetValueCurrent(int value)
		{
			valueCurrent = Mathf.Clamp(value, 0, valueMax);
		}
	}

	public class FilledRendererUGUI : MonoBehaviour
	{
		public Color spriteBarColor = Color.white;
	}
}
