using System;
using UnityEngine;

namespace Evrerel.StarWalk
{
	public class SelectionScript : MonoBehaviour
	{
		public SkyObject GetSelectedObject
		{
			get { throw new NotImplementedException(); }
		}

		public SelectedObject SelectedTypeNum
		{
			get { throw new NotImplementedException(); }
		}

		public bool UnselectWhenOffscreen
		{
			get { throw new NotImplementedException(); }
			set { throw new NotImplementedException(); }
		}

		public float MarkAlpha
		{
			set { throw new NotImplementedException(); }
		}
	}
}
