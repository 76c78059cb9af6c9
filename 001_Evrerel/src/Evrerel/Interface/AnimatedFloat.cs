using System;
using Evrerel.MathLib;

namespace Evrerel.Interface
{
	public class AnimatedFloat
	{
		public Action OnFinish;

		public bool Processing
		{
			get { throw new NotImplementedException(); }
		}

		public float Current
		{
			get { throw new NotImplementedException(); }
		}

		public void Update(float deltaTime)
		{
			throw new NotImplementedException();
		}

		public void StartAnimation(float to, float from, Curve curve, float duration)
		{
			throw new NotImplementedException();
		}
	}
}
