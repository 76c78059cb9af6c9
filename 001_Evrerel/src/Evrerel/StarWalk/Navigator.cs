using System;
using Evrerel.MathLib;

namespace Evrerel.StarWalk
{
	public class Navigator
	{
		public SkyObject Sun
		{
			get { throw new NotImplementedException(); }
		}

		public Vector3D Position()
		{
			throw new NotImplementedException();
		}

		public Vector3D Up()
		{
			throw new NotImplementedException();
		}
	}
}
