using System;
using UnityEngine;

namespace Evrerel.StarWalk
{
	public class InfoObject : MonoBehaviour
	{
		public SelectedObject selected;
		public Vector3 lightDirection;

		public virtual void LoadResources(int id, Action<object, AssetBundle> loaded)
		{
			throw new NotImplementedException();
		}

		public virtual void InitObject(object resources)
		{
			throw new NotImplementedException();
		}

		public virtual void UpdateAnimation(float animation, bool isOpen)
		{
			throw new NotImplementedException();
		}

		public void OnBegin(Vector3 pos)
		{
			throw new NotImplementedException();
		}

		public void OnEnd()
		{
			throw new NotImplementedException();
		}

		public void OnMove(Vector3 pos, Vector3 deltaPos)
		{
			throw new NotImplementedException();
		}

		public void OnMove2(Vector2[] pos, Vector2[] deltaPos)
		{
			throw new NotImplementedException();
		}

		public void OnSlide(Vector2 pos, Vector2 deltaPos, float deltaTime)
		{
			throw new NotImplementedException();
		}

		public void OnWheel(float wheel)
		{
			throw new NotImplementedException();
		}
	}
}
