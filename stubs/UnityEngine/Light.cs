// Stand-in for Unity's engine (UnityEngine): Light, holding its shadow setting; it lights nothing.
namespace UnityEngine
{
	/// <summary>
	/// No Hard member, unlike Unity's LightShadows.
	/// </summary>
	public enum LightShadows { None = 0, Soft = 2 }

	public class Light : Behaviour
	{
		public LightShadows shadows { get; set; }
	}
}
