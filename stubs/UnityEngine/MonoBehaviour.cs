// Stand-in for Unity's MonoBehaviour, Invoke and coroutines (yield null, WaitForSeconds, nested coroutines) (BookBuddy runs outside Unity; see README)
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public static void print(object message) { Debug.Log(message); }

		public void Invoke(string methodName, float time) { Scheduler.AddInvoke(this, methodName, time); }
		public void CancelInvoke(string methodName) { Scheduler.CancelInvoke(this, methodName); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Scheduler.Start(this, routine); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			object result;
			Messages.TryInvoke(this, methodName, value, value != null, out result);
			IEnumerator routine = result as IEnumerator;
			if (routine == null) {
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			Coroutine co = Scheduler.Start(this, routine);
			if (co != null) co.methodName = methodName;
			return co;
		}
		// like Unity, stops only the coroutines started by this name
		public void StopCoroutine(string methodName) { Scheduler.Stop(this, methodName); }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;             // when started by name
		internal bool done;
		internal int resumeFrame;
		internal double resumeTime;
		internal object waitOn;                 // a Coroutine or AsyncOperation it waits for
		internal readonly List<Coroutine> waiters = new List<Coroutine>();
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool done;
		public bool isDone { get { return done; } }
		/// <summary>
		/// Progress is only 0 or 1 in this stub, unlike Unity, which reports fractional progress
		/// while a scene loads.
		/// </summary>
		public float progress { get { return done ? 1f : 0f; } }
	}

	// Runs coroutines and Invoke calls once a frame, after Update, on the simulated clock.
	static class Scheduler
	{
		class Invocation { public MonoBehaviour owner; public string name; public double due; }

		static readonly List<Coroutine> running = new List<Coroutine>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		const double Epsilon = 1e-5;

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!Engine.Live(owner)) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { owner = owner, routine = routine };
			running.Add(co);
			Advance(co);      // runs at once up to its first yield, like Unity
			return co;
		}

		// Runs the routine to its next yield and records what it waits for.
		static void Advance(Coroutine co)
		{
			while (true) {
				bool more;
				try {
					more = co.routine.MoveNext();
				} catch (Exception e) {
					Debug.LogException(e);
					more = false;
				}
				if (!more) {
					Finish(co);
					return;
				}
				object y = co.routine.Current;
				co.waitOn = null;
				co.resumeFrame = Engine.frameCount + 1;
				co.resumeTime = 0;
				if (y is WaitForSeconds) {
					co.resumeTime = Engine.time + ((WaitForSeconds)y).seconds;
				} else if (y is IEnumerator) {
					Coroutine child = Start(co.owner, (IEnumerator)y);
					if (child == null || child.done) continue;
					Wait(co, child);
				} else if (y is Coroutine) {
					Coroutine child = (Coroutine)y;
					if (child.done) continue;
					Wait(co, child);
				} else if (y is AsyncOperation) {
					co.waitOn = y;
				}
				return;
			}
		}

		static void Wait(Coroutine co, Coroutine child)
		{
			co.waitOn = child;
			child.waiters.Add(co);
		}

		static void Finish(Coroutine co)
		{
			co.done = true;
			running.Remove(co);
			// a coroutine waiting for this one goes on at once
			foreach (Coroutine w in co.waiters.ToArray()) {
				if (!w.done && w.waitOn == co) Advance(w);
			}
			co.waiters.Clear();
		}

		static bool Ready(Coroutine co)
		{
			if (Engine.frameCount < co.resumeFrame || Engine.time + Epsilon < co.resumeTime) return false;
			if (co.waitOn is Coroutine) return ((Coroutine)co.waitOn).done;
			if (co.waitOn is AsyncOperation) return ((AsyncOperation)co.waitOn).isDone;
			return true;
		}

		internal static void Step()
		{
			foreach (Invocation inv in invokes.ToArray()) {
				if (inv.due > Engine.time + Epsilon || !invokes.Contains(inv)) continue;
				if (inv.owner.destroyed) {
					invokes.Remove(inv);
					continue;
				}
				invokes.Remove(inv);
				if (!Messages.Call(inv.owner, inv.name, null)) {
					Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.name + " couldn't be called.");
				}
			}
			foreach (Coroutine co in running.ToArray()) {
				if (co.done || !running.Contains(co)) continue;
				if (co.owner.destroyed) {
					running.Remove(co);
					continue;
				}
				if (Ready(co)) Advance(co);
			}
		}

		internal static void AddInvoke(MonoBehaviour owner, string name, float delay)
		{
			invokes.Add(new Invocation { owner = owner, name = name, due = Engine.time + delay });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string name)
		{
			invokes.RemoveAll(i => i.owner == owner && i.name == name);
		}

		internal static void Stop(MonoBehaviour owner, string methodName = null)
		{
			foreach (Coroutine co in running.ToArray()) {
				if (co.owner == owner && (methodName == null || co.methodName == methodName)) {
					co.done = true;
					running.Remove(co);
				}
			}
		}

		// Deactivating an object stops its coroutines (its Invoke calls go on).
		internal static void StopFor(GameObject go)
		{
			foreach (Coroutine co in running.ToArray()) {
				if (co.owner.go == go) Stop(co.owner);
			}
		}

		// A destroyed script stops everything.
		internal static void StopFor(MonoBehaviour mb)
		{
			Stop(mb);
			invokes.RemoveAll(i => i.owner == mb);
		}
	}
}
