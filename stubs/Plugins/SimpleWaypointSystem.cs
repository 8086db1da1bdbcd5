// Stand-in for Simple Waypoint System (SWS, Asset Store plug-in): splineMove only holds its path object.
using UnityEngine;

namespace SWS
{
	public class PathManager : MonoBehaviour
	{
	}

	public class splineMove : MonoBehaviour
	{
		public PathManager pathContainer;
	}
}
