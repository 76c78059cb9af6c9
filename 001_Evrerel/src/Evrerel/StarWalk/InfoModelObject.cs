using System;
using UnityEngine;

namespace Evrerel.StarWalk
{
	public class InfoModelObject : InfoObject
	{
		public Quaternion baseRotation;
		public Quaternion userRotation;
		public Quaternion objectRotation;
		public float baseScale;
		public float beginScale;
		public float scale;
		public Camera infoCamera;

		protected virtual void UpdateObject()
		{
			throw new NotImplementedException();
		}

		public void PlaceObjectBeforeCamera(float scale, float overlay, Transform target)
		{
			throw new NotImplementedException();
		}

		public float GetCircleScreenSize(float scale)
		{
			throw new NotImplementedException();
		}
	}
}
