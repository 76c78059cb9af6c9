using System;
using UnityEngine;

namespace Evrerel.StarWalk
{
	public class SkyViewerScript : MonoBehaviour
	{
		public float Scale
		{
			get { throw new NotImplementedException(); }
		}

		public Vector3 ObserverDirection
		{
			get { throw new NotImplementedException(); }
			set { throw new NotImplementedException(); }
		}

		public bool CamerasActive
		{
			get { throw new NotImplementedException(); }
			set { throw new NotImplementedException(); }
		}

		public static float FovByScale(float scale)
		{
			throw new NotImplementedException();
		}

		public float cameraFOVbyUniversal(float fov)
		{
			throw new NotImplementedException();
		}

		public void SetObserverCamera(Vector3 direction, float scale, bool animated, Action<float> onProgress, Action onFinish, float duration)
		{
			throw new NotImplementedException();
		}

		public void SetObserverCamera(SkyObject target, float scale, Action<float> onProgress, Action onFinish)
		{
			throw new NotImplementedException();
		}
	}
}
