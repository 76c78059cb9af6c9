// Engine stand-in: Unity engine math (Rect), written from public documentation.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Rect : IEquatable<Rect>
	{
		float mx, my, mw, mh;
		public Rect(float x, float y, float width, float height) { mx = x; my = y; mw = width; mh = height; }

		/// <summary>
		/// These properties are get-only here, while Unity's Rect also lets x, y, width, height and
		/// the min and max edges be set.
		/// </summary>
		public float x { get { return mx; } }
		public float y { get { return my; } }
		public float width { get { return mw; } }
		public float height { get { return mh; } }
		public float xMin { get { return mx; } }
		public float yMin { get { return my; } }
		public float xMax { get { return mx + mw; } }
		public float yMax { get { return my + mh; } }

		public static bool operator ==(Rect a, Rect b) { return a.Equals(b); }
		public static bool operator !=(Rect a, Rect b) { return !a.Equals(b); }

		public bool Equals(Rect o) { return mx.Equals(o.mx) && my.Equals(o.my) && mw.Equals(o.mw) && mh.Equals(o.mh); }
		public override bool Equals(object o) { return o is Rect && Equals((Rect)o); }
		public override int GetHashCode() { return mx.GetHashCode() ^ (mw.GetHashCode() << 2) ^ (my.GetHashCode() >> 2) ^ (mh.GetHashCode() >> 1); }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", mx, my, mw, mh); }
	}
}
