/*
 * Passes a message straight to Unity's Debug.Log.
 */
using UnityEngine;

namespace Evrerel
{
	public static class NativeLog
	{
		public static void Log(string message)
		{
			Debug.Log(message);
		}
	}
}
