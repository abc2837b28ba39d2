// Stand-in for the Unity player loop: simulated frames, lifecycle messages, Invoke, coroutines and end-of-frame Destroy.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>
		/// Every frame is exactly one thirtieth of a second, whatever Application.targetFrameRate
		/// says; Unity's frame times vary with the device.
		/// </summary>
		public const float frameTime = 1f / 30f;
		public static float time;
		public static int frameCount;
		/// Called once a frame after Update and the coroutines (LeanTween's tweens).
		public static readonly List<Action> tickers = new List<Action>();
		/// Exceptions thrown by scripts, which Unity would log and go on.
		public static readonly List<Exception> errors = new List<Exception>();

		internal static int suspend;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
		internal static readonly List<Behaviour> pending = new List<Behaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal sealed class Invocation
		{
			public readonly MonoBehaviour target;
			public readonly string method;
			public float due;
			public readonly float rate;
			public Invocation(MonoBehaviour target, string method, float delay, float rate)
			{
				this.target = target; this.method = method; this.rate = rate;
				due = time + delay;
			}
		}

		/// Runs one frame of frameTime seconds.
		public static void Frame()
		{
			time += frameTime;
			frameCount++;
			foreach (Behaviour b in behaviours.ToArray())
				if (b.live && !b.started && !b.destroyed)
				{
					b.started = true;
					Send(b, "Start");
				}
			foreach (Behaviour b in behaviours.ToArray())
				if (b.live && b.started && !b.destroyed)
					Send(b, "Update");
			foreach (Invocation inv in invokes.OrderBy(i => i.due).ToArray())
			{
				if (!invokes.Contains(inv) || inv.due > time + 0.0001f)
					continue;
				if (inv.target.destroyed)
				{
					invokes.Remove(inv);
					continue;
				}
				if (inv.rate > 0)
					inv.due += inv.rate;
				else
					invokes.Remove(inv);
				Send(inv.target, inv.method);
			}
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done || co.owner.destroyed)
				{
					coroutines.Remove(co);
					continue;
				}
				if (co.Waiting)
					continue;
				try { co.Step(); }
				catch (Exception e) { Report(e); co.Stop(); }
			}
			foreach (Action tick in tickers.ToArray())
				try { tick(); } catch (Exception e) { Report(e); }
			foreach (Object o in destroyQueue.ToArray())
				DestroyNow(o);
			destroyQueue.Clear();
			SceneManagement.SceneManager.ProcessLoads();
		}

		/// The player's start: loads the first scene before the first frame.
		public static void Start(string firstScene)
		{
			SceneManagement.SceneManager.LoadScene(firstScene);
			SceneManagement.SceneManager.ProcessLoads();
		}

		/// Runs frames until the given simulated seconds have passed.
		public static void Run(float seconds)
		{
			int frames = (int)Math.Round(seconds / frameTime);
			for (int i = 0; i < frames && !Application.quitting; i++)
				Frame();
		}

		/// Forgets every object and all state: a fresh player (tests start with it).
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
			{
				go.destroyed = true;
				foreach (Component c in go.components)
					c.destroyed = true;
			}
			objects.Clear(); behaviours.Clear(); pending.Clear(); coroutines.Clear(); invokes.Clear();
			destroyQueue.Clear(); tickers.Clear(); errors.Clear();
			time = 0; frameCount = 0; suspend = 0;
			Application.quitting = false;
			AndroidJavaObject.webView = null;
			Resources.ClearCache();
			SceneManagement.SceneManager.Reset();
		}

		internal static void Report(Exception e)
		{
			if (e is TargetInvocationException t && t.InnerException != null)
				e = t.InnerException;
			errors.Add(e);
			Debug.Log("Exception: " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		internal static void Send(Component c, string message)
		{
			MethodInfo m = FindMethod(c.GetType(), message);
			if (m == null)
				return;
			// The return value is dropped, so a Start declared as IEnumerator only builds its
			// iterator and its body never runs; Unity would run such a Start as a coroutine.
			try { m.Invoke(c, null); }
			catch (Exception e) { Report(e); }
		}

		static MethodInfo FindMethod(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo found))
				return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			methods[(type, name)] = found;
			return found;
		}

		internal static void Attach(GameObject go, Component c)
		{
			c.owner = go;
			go.components.Add(c);
			if (c is Transform)
				objects.Add(go);
			if (c is Behaviour b)
			{
				behaviours.Add(b);
				pending.Add(b);
			}
		}

		/// Wakes what was created while building was suspended: Awake, then OnEnable, for active objects. From an index,
		/// only what was created since: AddComponent and Instantiate wake their own, not the rest of a scene still waking.
		internal static void Flush(int from = 0)
		{
			if (suspend > 0)
				return;
			while (pending.Count > from)
			{
				Behaviour b = pending[from];
				pending.RemoveAt(from);
				if (!b.destroyed && !b.awoken && b.owner.activeInHierarchy)
					Wake(b);
			}
		}

		static void Wake(Behaviour b)
		{
			b.awoken = true;
			Send(b, "Awake");
			Refresh(b);
		}

		/// Sends OnEnable or OnDisable when a behaviour's enabled-and-active state changes.
		internal static void Refresh(Behaviour b)
		{
			bool want = !b.destroyed && b.awoken && b.enabled && b.owner.activeInHierarchy;
			if (want == b.live)
				return;
			b.live = want;
			Send(b, want ? "OnEnable" : "OnDisable");
		}

		internal static void HierarchyChanged(GameObject go, bool wasActive)
		{
			if (suspend > 0 || wasActive == go.activeInHierarchy)
				return;
			foreach (Behaviour b in go.GetComponentsInChildren<Behaviour>(true))
			{
				if (b.destroyed)
					continue;
				if (!b.awoken)
				{
					if (b.owner.activeInHierarchy)
						Wake(b);
					continue;
				}
				Refresh(b);
				if (!b.owner.activeInHierarchy && b is MonoBehaviour mb)
					StopCoroutines(mb);
			}
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (co.owner == owner)
					co.Stop();
		}

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed)
				return;
			if (o is GameObject go)
			{
				foreach (Behaviour b in go.GetComponentsInChildren<Behaviour>(true))
					Retire(b);
				foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
				{
					foreach (Component c in t.gameObject.components)
						c.destroyed = true;
					t.gameObject.destroyed = true;
					objects.Remove(t.gameObject);
				}
				if (go.transform.parentT != null)
					go.transform.parentT.children.Remove(go.transform);
			}
			else if (o is Component c)
			{
				if (c is Behaviour b)
					Retire(b);
				c.owner.components.Remove(c);
				c.destroyed = true;
			}
			else
				o.destroyed = true;
		}

		static void Retire(Behaviour b)
		{
			if (b.destroyed)
				return;
			if (b.live)
			{
				b.live = false;
				Send(b, "OnDisable");
			}
			if (b.awoken)
				Send(b, "OnDestroy");
			b.destroyed = true;
			behaviours.Remove(b);
			invokes.RemoveAll(i => i.target == b);
			if (b is MonoBehaviour mb)
				StopCoroutines(mb);
		}
	}
}
