// Engine stand-in: coroutine yield types (YieldInstruction, WaitForSeconds, WaitForEndOfFrame, Coroutine, AsyncOperation).
using System;
using System.Collections;

namespace UnityEngine
{
	// Anything yielded from a coroutine that implements this is waited on while keepWaiting is true (WWW does).
	internal interface IEngineAwaitable
	{
		bool keepWaiting { get; }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction, IEngineAwaitable
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		bool IEngineAwaitable.keepWaiting { get { return !isDone; } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal bool done;
		object current;
		int frame;
		bool yieldedAtEnd;
		float resumeAt;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

		internal void Step()
		{
			if (done) return;
			try
			{
				if (!routine.MoveNext()) { done = true; return; }
			}
			catch (Exception e)
			{
				Debug.LogError(e.ToString());
				done = true;
				return;
			}
			if (done) return;
			current = routine.Current;
			frame = Time.frameCount;
			yieldedAtEnd = World.inEndPhase;
			if (current is WaitForSeconds w) resumeAt = Time.time + w.seconds;
			else if (current is IEnumerator nested) current = owner.StartCoroutine(nested);
		}

		internal bool Ready(bool endPhase)
		{
			if (current is WaitForEndOfFrame) return endPhase && (frame < Time.frameCount || !yieldedAtEnd);
			if (endPhase || frame >= Time.frameCount) return false;
			if (current is WaitForSeconds) return Time.time >= resumeAt;
			if (current is Coroutine c) return c.done;
			if (current is IEngineAwaitable a) return !a.keepWaiting;
			return true;
		}
	}
}
