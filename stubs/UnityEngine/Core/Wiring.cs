// Stand-in for what a Unity scene or prefab would hold: blank wiring of inspector fields, Instantiate's cloning, and JSON assets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json.Nodes;

namespace UnityEngine
{
	internal static class Wiring
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static int depth;

		static bool IsEngine(Type t) { return t.Assembly == typeof(Object).Assembly; }

		static IEnumerable<FieldInfo> AllFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Fields))
					yield return f;
		}

		static bool Serialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized)
				return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField));
		}

		static bool UnitySerializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
				return true;
			if (t.IsArray)
				return UnitySerializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return UnitySerializable(t.GetGenericArguments()[0]);
			return (t.IsValueType && IsEngine(t)) || (t.IsSerializable && !typeof(IEnumerable).IsAssignableFrom(t) && !t.IsGenericType);
		}

		/// While a scene or prefab is built, wiring waits until all of its placed objects are there.
		static List<Component> deferred;
		static Component[] scenePlaced;

		internal static void Build(Action build, Func<IEnumerable<Component>> placed)
		{
			List<Component> outer = deferred;
			deferred = new List<Component>();
			try { build(); }
			finally
			{
				List<Component> waiting = deferred;
				deferred = outer;
				Component[] all = placed().ToArray();
				// The blanks made meanwhile are the scene's too: their fields also find its placed objects.
				Component[] outerPlaced = scenePlaced;
				scenePlaced = all;
				try
				{
					foreach (Component c in waiting)
						if (!c.destroyed)
							Wire(c, all);
				}
				finally { scenePlaced = outerPlaced; }
			}
		}

		/// Gives each null inspector field of a game script what the scene would: the one placed object of its
		/// game type (or, for an array, as many as it has elements), else a blank: a child object carrying the type,
		/// or a blank asset.
		internal static void Wire(Component c, Component[] placed = null)
		{
			// Unity leaves an unassigned reference field null, but this stub fills it. While Build
			// runs, the component is only queued, so the scene's or prefab's placed objects exist
			// before it is wired.
			if (deferred != null)
			{
				deferred.Add(c);
				return;
			}
			if (depth > 8)
				return;
			placed = placed ?? scenePlaced;
			depth++;
			try
			{
				foreach (FieldInfo f in AllFields(c.GetType()))
				{
					if (IsEngine(f.DeclaringType) || !Serialized(f) || f.IsDefined(typeof(HideInInspector)))
						continue;
					Type ft = f.FieldType;
					object value = f.GetValue(c);
					if (typeof(Object).IsAssignableFrom(ft))
					{
						if (value as Object == null)
						{
							Component[] same = Placed(placed, ft, c);
							// The choice goes in this order: a child named after the field, then
							// the single placed component of that type, then a blank. With two or
							// more placed matches, the field gets a blank.
							f.SetValue(c, Named(c, f.Name, ft) ?? (same.Length == 1 ? same[0] : Blank(ft, f.Name, c.gameObject)));
						}
					}
					else if (ft.IsArray && value == null)
						f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsArray && typeof(Object).IsAssignableFrom(ft.GetElementType()))
					{
						Array arr = (Array)value;
						Component[] same = Placed(placed, ft.GetElementType(), c);
						for (int i = 0; i < arr.Length; i++)
							if (arr.GetValue(i) as Object == null)
								arr.SetValue(Named(c, f.Name + "_" + i, ft.GetElementType()) ?? (same.Length == arr.Length ? same[i] : Blank(ft.GetElementType(), f.Name + "_" + i, c.gameObject)), i);
					}
					else if (value == null && ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
						f.SetValue(c, Activator.CreateInstance(ft));
				}
			}
			finally { depth--; }
		}

		static Component[] Placed(Component[] placed, Type t, Component self)
		{
			if (placed == null || IsEngine(t) || !typeof(Component).IsAssignableFrom(t))
				return new Component[0];
			Component[] exact = placed.Where(p => p.GetType() == t && p != self).ToArray();
			return exact.Length > 0 ? exact : placed.Where(p => t.IsInstanceOfType(p) && p != self).ToArray();
		}

		/// A child that a prefab names after the field (as its blank would be named) is what the field points at.
		static Object Named(Component c, string name, Type t)
		{
			foreach (Transform child in c.transform.children)
				if (child.gameObject.name == name)
					return t == typeof(GameObject) ? child.gameObject : child.gameObject.GetComponent(t) as Object;
			return null;
		}

		static Object Blank(Type t, string name, GameObject owner)
		{
			if (t.IsAbstract || typeof(ScriptableObject).IsAssignableFrom(t) || (owner == null && (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))))
				return null;
			if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
			{
				// A component field first takes the nearest such component on the owner or one of
				// its ancestors. Only when there is none does a new child carry one.
				if (typeof(Component).IsAssignableFrom(t) && !typeof(Transform).IsAssignableFrom(t))
					for (Transform a = owner.transform; a != null; a = a.parent)
					{
						Component found = a.gameObject.GetComponent(t);
						if (found != null)
							return found;
					}
				var child = new GameObject(name);
				child.transform.SetParent(owner.transform, false);
				if (t == typeof(GameObject))
					return child;
				if (typeof(Transform).IsAssignableFrom(t))
					return child.transform;
				return child.AddComponent(t);
			}
			var asset = (Object)Activator.CreateInstance(t, true);
			asset.name = name;
			return asset;
		}

		/// Instantiate: copies a hierarchy (or an asset) with its serialized values, pointing references inside it at the copy.
		internal static Object Clone(Object original)
		{
			GameObject root = original as GameObject ?? (original as Component)?.gameObject;
			if (root == null)
			{
				var copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
				return copy;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			int from = Engine.pending.Count;
			Engine.suspend++;
			GameObject clone = CopyObject(root, null, map);
			clone.name = root.name + "(Clone)";
			// The copied Transform fields give the root clone the original root's localPosition as
			// its position. In Unity, the clone keeps the original's world position.
			foreach (KeyValuePair<object, object> pair in map.ToArray())
				if (pair.Key is Component)
					CopyFields(pair.Key, pair.Value, map);
			Engine.suspend--;
			Engine.Flush(from);
			return (Object)map[original];
		}

		static GameObject CopyObject(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			var go = new GameObject(src.name);
			if (!src.activeSelf)
				go.SetActive(false);
			map[src] = go;
			map[src.transform] = go.transform;
			if (parent != null)
				go.transform.SetParent(parent, false);
			foreach (Component c in src.components.Skip(1))
			{
				var cc = (Component)Activator.CreateInstance(c.GetType(), true);
				Engine.Attach(go, cc);
				map[c] = cc;
			}
			foreach (Transform child in src.transform.children.ToArray())
				CopyObject(child.gameObject, go.transform, map);
			return go;
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in AllFields(src.GetType()))
			{
				if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized)
					continue;
				bool engine = IsEngine(f.DeclaringType);
				if (engine ? !(f.FieldType.IsValueType || f.FieldType == typeof(string) || typeof(Object).IsAssignableFrom(f.FieldType) || f.FieldType.IsArray)
					: !(Serialized(f) && UnitySerializable(f.FieldType)))
					continue;
				f.SetValue(dst, CopyValue(f.GetValue(src), map));
			}
		}

		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v == null || v is string || v.GetType().IsValueType)
				return v;
			if (v is Object o)
				return map.TryGetValue(o, out object m) ? m : o;
			if (v is Array a)
			{
				Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
					copy.SetValue(CopyValue(a.GetValue(i), map), i);
				return copy;
			}
			if (v is IList list)
			{
				var copy = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in list)
					copy.Add(CopyValue(e, map));
				return copy;
			}
			object obj = RuntimeHelpers.GetUninitializedObject(v.GetType());
			CopyFields(v, obj, map);
			return obj;
		}

		/// An asset from its JSON: a ScriptableObject or other asset with field values, or a prefab GameObject.
		internal static Object FromJson(JsonObject node, string name)
		{
			string type = (string)node["type"];
			if (type == "GameObject")
			{
				Engine.suspend++;
				GameObject go = null;
				Build(() => go = BuildPrefab(node, null), () => go.GetComponentsInChildren<Component>(true));
				Engine.suspend--;
				return go;
			}
			var asset = (Object)Activator.CreateInstance(FindType(type), true);
			asset.name = name;
			SetFields(asset, node);
			foreach (FieldInfo f in AllFields(asset.GetType()).Where(x => !IsEngine(x.DeclaringType) && Serialized(x)))
			{
				Type et = f.FieldType.GetElementType();
				// Unity leaves empty slots of an asset's object array null, but here they get
				// blank assets. Slots typed GameObject, component, abstract or ScriptableObject
				// stay null, because Blank returns null for them when there is no owner.
				if (f.FieldType.IsArray && typeof(Object).IsAssignableFrom(et) && f.GetValue(asset) is Array arr)
					for (int i = 0; i < arr.Length; i++)
						if (arr.GetValue(i) as Object == null)
							arr.SetValue(Blank(et, f.Name + "_" + i, null), i);
			}
			(asset as ISerializationCallbackReceiver)?.OnAfterDeserialize();
			return asset;
		}

		static GameObject BuildPrefab(JsonObject node, Transform parent)
		{
			var go = new GameObject((string)node["name"] ?? "prefab");
			// A nested prefab: {"name": .., "prefab": "<path>"} builds that prefab's objects here, under this name.
			if (node["prefab"] != null)
				node = (JsonObject)JsonNode.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(Resources.Root, (string)node["prefab"] + ".json")));
			go.isAsset = true;
			if (parent != null)
				go.transform.SetParent(parent, false);
			if (node["active"] != null && !(bool)node["active"])
				go.SetActive(false);
			foreach (JsonObject cn in (node["components"] as JsonArray ?? new JsonArray()).Cast<JsonObject>())
			{
				Type t = FindType((string)cn["type"]);
				Component c = typeof(Transform).IsAssignableFrom(t) ? go.transform : (Component)Activator.CreateInstance(t, true);
				if (c != go.transform)
					Engine.Attach(go, c);
				SetFields(c, cn);
				Wire(c);
			}
			foreach (JsonObject child in (node["children"] as JsonArray ?? new JsonArray()).Cast<JsonObject>())
				BuildPrefab(child, go.transform);
			return go;
		}

		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		internal static Type FindType(string name)
		{
			if (!types.TryGetValue(name, out Type t))
			{
				t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(x => x != null);
				types[name] = t ?? throw new ArgumentException("No type named " + name);
			}
			return t;
		}

		static void SetFields(object target, JsonObject node, bool top = true)
		{
			foreach (KeyValuePair<string, JsonNode> kv in node)
			{
				if (top && (kv.Key == "type" || kv.Key == "name" || kv.Key == "components" || kv.Key == "children" || kv.Key == "active"))
					continue;
				if (!fieldsByName.TryGetValue((target.GetType(), kv.Key), out FieldInfo f))
					fieldsByName[(target.GetType(), kv.Key)] = f = AllFields(target.GetType()).FirstOrDefault(x => x.Name == kv.Key && !x.IsStatic);
				// An unknown key throws here, whereas Unity drops serialized data that matches no
				// field.
				if (f == null)
					throw new ArgumentException(target.GetType().Name + " has no field " + kv.Key);
				f.SetValue(target, Convert(kv.Value, f.FieldType));
			}
		}

		// Found once for each type and name: a large asset sets the same few fields many times.
		static readonly Dictionary<(Type, string), FieldInfo> fieldsByName = new Dictionary<(Type, string), FieldInfo>();

		/// JSON to a field's type; a number where an array is wanted gives an array of that size.
		internal static object Convert(JsonNode n, Type t)
		{
			if (n == null)
				return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t.IsEnum)
				return n is JsonValue ev && ev.TryGetValue(out string en) ? Enum.Parse(t, en) : Enum.ToObject(t, (long)n);
			if (t == typeof(int))
				return (int)n;
			if (t == typeof(float))
				return (float)n;
			if (t == typeof(string) || t.IsPrimitive || t == typeof(decimal))
				return System.Text.Json.JsonSerializer.Deserialize(n, t);
			if (typeof(Object).IsAssignableFrom(t))
				return Resources.Load((string)n);
			if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
			{
				Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				JsonArray items = n as JsonArray;
				int count = items?.Count ?? (int)n;
				Array arr = Array.CreateInstance(et, count);
				for (int i = 0; items != null && i < count; i++)
					arr.SetValue(Convert(items[i], et), i);
				if (t.IsArray)
					return arr;
				var list = (IList)Activator.CreateInstance(t);
				foreach (object e in arr)
					list.Add(e);
				return list;
			}
			if (n is JsonArray nums)
				return Activator.CreateInstance(t, nums.Select(x => (object)(float)x).ToArray());
			object obj = Activator.CreateInstance(t, true);
			SetFields(obj, (JsonObject)n, false);
			return obj;
		}
	}
}
