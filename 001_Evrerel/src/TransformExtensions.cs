using System;
using UnityEngine;

public static class TransformExtensions
{
	public static void ChangeStyleRecursively(this Transform root, Func<string, Color> colorByKey, Func<string, float> fontSizeByKey)
	{
		throw new NotImplementedException();
	}
}
