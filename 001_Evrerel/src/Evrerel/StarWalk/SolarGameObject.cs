using UnityEngine;

namespace Evrerel.StarWalk
{
	public class SolarGameObject : MonoBehaviour
	{
		public float SpriteAngle
		{
			get { throw new System.NotImplementedException(); }
		}
	}
}
