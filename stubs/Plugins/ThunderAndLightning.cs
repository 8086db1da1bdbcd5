// Stand-in for DigitalRuby's Thunder and Lightning (Asset Store plug-in): a strike is its thunder sound.
using UnityEngine;

namespace DigitalRuby.ThunderAndLightning
{
	public class ThunderAndLightningScript : MonoBehaviour
	{
		public void CallIntenseLightning()
		{
			AudioSource source = GetComponent<AudioSource>();
			if (source != null) source.Play();
		}
	}
}
