// Stands in for UnityEngine.Animator: no animation runs; it records the state played and the parameters set.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		internal string state;
		readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
		readonly HashSet<int> triggers = new HashSet<int>();

		public float speed { get; set; } = 1f;

		public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
		public void Play(string stateName, int layer, float normalizedTime) { state = stateName; }
		public void SetBool(string name, bool value) { bools[StringToHash(name)] = value; }
		public bool GetBool(string name) { return bools.TryGetValue(StringToHash(name), out bool v) && v; }
		public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
		public void SetTrigger(int id) { triggers.Add(id); }
		public void ResetTrigger(string name) { triggers.Remove(StringToHash(name)); }

		/// A stable 32-bit hash of the name (FNV-1a).
		public static int StringToHash(string name)
		{
			uint h = 2166136261;
			foreach (char c in name ?? "")
				h = (h ^ c) * 16777619;
			return (int)h;
		}
	}
}
