using System;
using UnityEngine;

namespace Evrerel.StarWalk
{
	public class SolarScript : MonoBehaviour
	{
		public BaseSolarObject GetBaseSolarObject(string planetName)
		{
			throw new NotImplementedException();
		}

		public SolarGameObject GetSolarGameObject(int id)
		{
			throw new NotImplementedException();
		}
	}
}
