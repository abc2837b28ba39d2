// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: messages, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		[NonSerialized] internal GameObject owner;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }

		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { T[] all = owner.GetComponentsInChildren<T>(includeInactive); return all.Length > 0 ? all[0] : default(T); }
		public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return owner.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		[NonSerialized] internal bool awoken, live, started;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value)
					return;
				isEnabled = value;
				if (owner != null && awoken)
					Engine.Refresh(this);
			}
		}
		public bool isActiveAndEnabled { get { return isEnabled && owner != null && owner.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				// Unity reports this as an error, while this stub writes it as a plain log line.
				Debug.Log("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			var co = new Coroutine(this, routine);
			Engine.coroutines.Add(co);
			co.Step();
			return co;
		}
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
		/// <summary>
		/// Unity's StopCoroutine(string) stops only coroutines that were started by that name. This
		/// stub instead stops any of this behaviour's coroutines whose outermost iterator came from
		/// the named method.
		/// </summary>
		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine co in Engine.coroutines.ToArray())
				if (co.owner == this && co.IsNamed(methodName))
					co.Stop();
		}
		public void StopAllCoroutines() { Engine.StopCoroutines(this); }

		public void Invoke(string methodName, float time) { Engine.invokes.Add(new Engine.Invocation(this, methodName, time, -1)); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.invokes.Add(new Engine.Invocation(this, methodName, time, repeatRate)); }
		public void CancelInvoke() { Engine.invokes.RemoveAll(i => i.target == this); }
		public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(i => i.target == this && i.method == methodName); }
		public bool IsInvoking(string methodName) { return Engine.invokes.Exists(i => i.target == this && i.method == methodName); }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	/// A running coroutine: nested iterators on a stack, resumed by the engine after Update.
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		float resumeAt;
		Coroutine waitFor;
		CustomYieldInstruction waitCustom;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }

		internal bool IsNamed(string method) { return stack.ToArray()[stack.Count - 1].GetType().Name.Contains("<" + method + ">"); }
		internal void Stop() { done = true; stack.Clear(); }

		internal bool Waiting
		{
			get
			{
				if (Engine.time + 0.0001f < resumeAt)
					return true;
				if (waitFor != null && !waitFor.done)
					return true;
				return waitCustom != null && waitCustom.keepWaiting;
			}
		}

		internal void Step()
		{
			waitFor = null;
			waitCustom = null;
			while (!done && stack.Count > 0)
			{
				IEnumerator top = stack.Peek();
				bool more = top.MoveNext();
				if (done)
					return;	// it stopped itself (StopAllCoroutines, StopCoroutine) as it ran
				if (!more)
				{
					stack.Pop();
					continue;
				}
				object y = top.Current;
				if (y is WaitForSeconds w)
					resumeAt = Engine.time + w.seconds;
				else if (y is Coroutine c)
					waitFor = c;
				else if (y is CustomYieldInstruction cy)
					waitCustom = cy;
				else if (y is IEnumerator nested)
				{
					stack.Push(nested);
					continue;
				}
				return;
			}
			done = true;
		}
	}
}
