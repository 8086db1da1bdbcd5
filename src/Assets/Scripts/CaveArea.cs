/*
 * Switches the scene-wide fog on or off through RenderSettings.
 */
using UnityEngine;

public class CaveArea : MonoBehaviour
{
	public void EnableFogEffect(bool enable)
	{
		RenderSettings.fog = enable;
	}
}
