// Stand-in for UnityEngine.GameObject: components, a transform tree and the active flags.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool isAsset;
		bool active = true;
		Scene ownScene;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			ownScene = SceneManager.TargetScene;
			// Every new object gets a RectTransform here, where Unity gives a plain Transform
			// unless a RectTransform is asked for.
			Engine.Attach(this, new RectTransform());
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy
		{
			get { return !isAsset && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}
		internal Scene scene
		{
			get { return transform.parent == null ? ownScene : transform.root.gameObject.scene; }
			set { ownScene = value; }
		}

		public void SetActive(bool value)
		{
			if (active == value)
				return;
			bool was = activeInHierarchy;
			active = value;
			Engine.HierarchyChanged(this, was);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(req.m_Type0) == null)
					AddComponent(req.m_Type0);
			int from = Engine.pending.Count;
			Engine.suspend++;
			Component c = (Component)Activator.CreateInstance(type, true);
			Engine.Attach(this, c);
			Wiring.Wire(c);
			Engine.suspend--;
			Engine.Flush(from);
			return c;
		}

		public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }

		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>(false).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var found = new List<T>();
			Collect(this, includeInactive, found);
			return found.ToArray();
		}
		static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
		{
			if (!includeInactive && !go.activeInHierarchy && !go.isAsset)
				return;
			found.AddRange(go.GetComponents<T>());
			foreach (Transform child in go.transform.children.ToArray())
				Collect(child.gameObject, includeInactive, found);
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null)
					return c;
			}
			return default(T);
		}
	}
}
