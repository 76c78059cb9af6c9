using UnityEngine;

public class Styles
{
	public static Styles Instance
	{
		get { throw new System.NotImplementedException(); }
	}

	public Color ColorByKey(string key)
	{
		throw new System.NotImplementedException();
	}

	public float FontSizeByKey(string key)
	{
		throw new System.NotImplementedException();
	}
}
