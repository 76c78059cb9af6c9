using System;
using UnityEngine;
using Evrerel.MathLib;

namespace Evrerel.StarWalk
{
	public abstract class SkyObject
	{
		public string name;
		public int id;
		public Vector3D direction;
		public double ra;
		public double dec;
		public double azm;
		public double alt;
		protected string title;
		protected string comment;
		protected string search;

		public abstract SkyObjectType type { get; }

		public abstract Texture Icon { get; }

		public virtual string tag
		{
			get { throw new NotImplementedException(); }
		}

		public virtual string Title
		{
			get { throw new NotImplementedException(); }
		}

		public virtual string Comment
		{
			get { throw new NotImplementedException(); }
		}

		public virtual string Search
		{
			get { throw new NotImplementedException(); }
		}

		public virtual float magnitude
		{
			get { throw new NotImplementedException(); }
			set { throw new NotImplementedException(); }
		}

		public virtual float TargetScale
		{
			get { throw new NotImplementedException(); }
		}

		public virtual float InfoScale
		{
			get { throw new NotImplementedException(); }
		}

		public virtual Vector3D position
		{
			get { throw new NotImplementedException(); }
		}
	}
}
