using UnityEngine;

namespace Evrerel.StarWalk
{
	public class InterfaceScript : MonoBehaviour
	{
		public RealityPlane realityPlane;

		public bool RealityOpened
		{
			get { return realityPlane.Opened; }
			set { realityPlane.Opened = value; }
		}
	}
}
