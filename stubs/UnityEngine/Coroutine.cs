// Stand-in for Unity's coroutines and yield instructions (null, WaitForSeconds, end of frame, nested IEnumerator, WWW).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly float until;
		public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
		public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return !predicate(); } }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		/// <summary>
		/// Progress jumps straight from 0 to 1 in this stub, while Unity's progress rises through
		/// values in between as the operation runs.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		public bool allowSceneActivation { get; set; } = true;
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Phase { Update, Fixed, EndOfFrame }

		readonly MonoBehaviour owner;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal string methodName;
		internal bool done;
		object waitingOn;
		Phase phase;
		int readyFrame;
		float readyTime;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Push(routine);
		}

		internal bool Holds(IEnumerator routine) { return stack.Contains(routine); }

		internal void Stop()
		{
			done = true;
			owner.coroutines.Remove(this);
		}

		internal bool IsReady(Phase now)
		{
			if (done || now != phase || Time.frameCount < readyFrame) return false;
			if (waitingOn is WaitForSeconds) return Time.time >= readyTime;
			if (waitingOn is Coroutine other) return other.done;
			if (waitingOn is AsyncOperation op) return op.isDone;
			if (waitingOn is CustomYieldInstruction custom) return !custom.keepWaiting;
			return true;
		}

		internal void MoveNext()
		{
			while (!done)
			{
				var top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e)
				{
					Engine.LogException(e);
					Stop();
					return;
				}
				if (!more)
				{
					stack.Pop();
					if (stack.Count == 0) { Stop(); return; }
					continue;
				}
				var current = top.Current;
				if (current is IEnumerator nested && !(current is CustomYieldInstruction))
				{
					stack.Push(nested);
					continue;
				}
				Wait(current);
				return;
			}
		}

		void Wait(object current)
		{
			waitingOn = current;
			phase = current is WaitForEndOfFrame ? Phase.EndOfFrame : current is WaitForFixedUpdate ? Phase.Fixed : Phase.Update;
			readyFrame = current is WaitForEndOfFrame && Engine.inFrame ? Time.frameCount : Time.frameCount + 1;
			if (current is WaitForSeconds w) readyTime = Time.time + w.seconds;
		}
	}
}
