using System;
using Evrerel.MathLib;

namespace Evrerel.Interface
{
	/// <summary>
	/// A value that runs from one number to another over a time. OnFinish is called once at the end of
	/// each animation; a zero or infinite duration ends at once.
	/// </summary>
	public class AnimatedFloat
	{
		public Action OnFinish;

		float from, to, current, duration, elapsed;
		Curve curve;
		bool processing;

		public bool Processing
		{
			get { return processing; }
		}

		public float Current
		{
			get { return current; }
		}

		public void Update(float deltaTime)
		{
			if (!processing) {
				return;
			}
			elapsed += deltaTime;
			float t = Math.Min(elapsed / duration, 1f);
			if (curve == Curve.NonLinear) {
				t = t * t * (3f - 2f * t);
			}
			current = from + (to - from) * t;
			if (elapsed >= duration) {
				Finish();
			}
		}

		public void StartAnimation(float to, float from, Curve curve, float duration)
		{
			this.to = to;
			this.from = from;
			this.curve = curve;
			this.duration = duration;
			elapsed = 0f;
			current = from;
			processing = true;
			if (!(duration > 0f) || float.IsInfinity(duration)) {
				Finish();
			}
		}

		void Finish()
		{
			current = to;
			processing = false;
			if (OnFinish != null) {
				OnFinish();
			}
		}
	}
}
