using System;
using System.Collections.Generic;
using UnityEngine;

namespace Evrerel
{
	/// <summary>
	/// Runs queued actions on the engine's main loop, once each and in order.
	/// </summary>
	public static class Dispatcher
	{
		private static readonly Queue<Action> queue = new Queue<Action>();
		// Any thread may add; the runner that drains the queue is made on the main loop as the game loads.
		public static void Add(Action action)
		{
			lock (queue)
			{
				queue.Enqueue(action);
			}
		}

		[RuntimeInitializeOnLoadMethod]
		static void CreateRunner()
		{
			var go = new GameObject("Dispatcher");
			UnityEngine.Object.DontDestroyOnLoad(go);
			go.AddComponent<DispatcherRunner>();
		}

		internal static void Run()
		{
			while (true)
			{
				Action action;
				lock (queue)
				{
					if (queue.Count == 0)
						return;
					action = queue.Dequeue();
				}
				action();
			}
		}
	}

	/// <summary>
	/// The hidden object whose Update drains the Dispatcher queue.
	/// </summary>
	public class DispatcherRunner : MonoBehaviour
	{
		void Update()
		{
			Dispatcher.Run();
		}
	}
}
