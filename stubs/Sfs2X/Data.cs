// Stand-in for the SmartFox 2X client library: SFSObject and SFSArray, typed values stored by key or by index.
using System;
using System.Collections.Generic;

namespace Sfs2X.Entities.Data
{
	public interface ISFSObject {
		bool ContainsKey(string key);
		string[] GetKeys();
		int Size();
		bool RemoveElement(string key);
		bool GetBool(string key);
		int GetInt(string key);
		long GetLong(string key);
		double GetDouble(string key);
		string GetUtfString(string key);
		int[] GetIntArray(string key);
		string[] GetUtfStringArray(string key);
		ISFSObject GetSFSObject(string key);
		ISFSArray GetSFSArray(string key);
		void PutBool(string key, bool val);
		void PutInt(string key, int val);
		void PutLong(string key, long val);
		void PutDouble(string key, double val);
		void PutUtfString(string key, string val);
		void PutIntArray(string key, int[] val);
		void PutUtfStringArray(string key, string[] val);
		void PutSFSObject(string key, ISFSObject val);
		void PutSFSArray(string key, ISFSArray val);
	}

	public interface ISFSArray {
		int Size();
		object GetElementAt(int index);
		bool GetBool(int index);
		int GetInt(int index);
		long GetLong(int index);
		double GetDouble(int index);
		string GetUtfString(int index);
		int[] GetIntArray(int index);
		ISFSObject GetSFSObject(int index);
		ISFSArray GetSFSArray(int index);
		void AddBool(bool val);
		void AddInt(int val);
		void AddLong(long val);
		void AddDouble(double val);
		void AddUtfString(string val);
		void AddIntArray(int[] val);
		void AddSFSObject(ISFSObject val);
		void AddSFSArray(ISFSArray val);
	}

	// A missing key or a value of another kind reads as the type's default; int, long and double convert into each other.
	public class SFSObject : ISFSObject {
		private readonly Dictionary<string, object> data = new Dictionary<string, object>();

		public static SFSObject NewInstance() { return new SFSObject(); }

		public bool ContainsKey(string key) { return data.ContainsKey(key); }
		public string[] GetKeys() { return new List<string>(data.Keys).ToArray(); }
		public int Size() { return data.Count; }
		public bool RemoveElement(string key) { return data.Remove(key); }

		private object Get(string key) { object v; data.TryGetValue(key, out v); return v; }

		public bool GetBool(string key) { object v = Get(key); return v is bool && (bool)v; }
		public int GetInt(string key) { return SFSValue.ToInt(Get(key)); }
		public long GetLong(string key) { return SFSValue.ToLong(Get(key)); }
		public double GetDouble(string key) { return SFSValue.ToDouble(Get(key)); }
		public string GetUtfString(string key) { return Get(key) as string; }
		public int[] GetIntArray(string key) { return SFSValue.ToIntArray(Get(key)); }
		public string[] GetUtfStringArray(string key) { return Get(key) as string[]; }
		public ISFSObject GetSFSObject(string key) { return Get(key) as SFSObject; }
		public ISFSArray GetSFSArray(string key) { return Get(key) as SFSArray; }

		public void PutBool(string key, bool val) { data[key] = val; }
		public void PutInt(string key, int val) { data[key] = val; }
		public void PutLong(string key, long val) { data[key] = val; }
		public void PutDouble(string key, double val) { data[key] = val; }
		public void PutUtfString(string key, string val) { data[key] = val; }
		public void PutIntArray(string key, int[] val) { data[key] = val; }
		public void PutUtfStringArray(string key, string[] val) { data[key] = val; }
		public void PutSFSObject(string key, ISFSObject val) { data[key] = val; }
		public void PutSFSArray(string key, ISFSArray val) { data[key] = val; }

		// The raw stored value (string, bool, int, long, double, int[], string[], SFSObject or SFSArray), or null.
		public object GetValue(string key) { return Get(key); }

		// A deep copy, as the wire would give the other side.
		internal SFSObject Clone() {
			SFSObject copy = new SFSObject();
			foreach (KeyValuePair<string, object> kv in data) {
				copy.data[kv.Key] = SFSValue.Copy(kv.Value);
			}
			return copy;
		}

		public override string ToString() { return "[SFSObject, size: " + data.Count + "]"; }
	}

	public class SFSArray : ISFSArray {
		private readonly List<object> data = new List<object>();

		public static SFSArray NewInstance() { return new SFSArray(); }

		public int Size() { return data.Count; }
		public object GetElementAt(int index) { return data[index]; }

		public bool GetBool(int index) { object v = data[index]; return v is bool && (bool)v; }
		public int GetInt(int index) { return SFSValue.ToInt(data[index]); }
		public long GetLong(int index) { return SFSValue.ToLong(data[index]); }
		public double GetDouble(int index) { return SFSValue.ToDouble(data[index]); }
		public string GetUtfString(int index) { return data[index] as string; }
		public int[] GetIntArray(int index) { return SFSValue.ToIntArray(data[index]); }
		public ISFSObject GetSFSObject(int index) { return data[index] as SFSObject; }
		public ISFSArray GetSFSArray(int index) { return data[index] as SFSArray; }

		public void AddBool(bool val) { data.Add(val); }
		public void AddInt(int val) { data.Add(val); }
		public void AddLong(long val) { data.Add(val); }
		public void AddDouble(double val) { data.Add(val); }
		public void AddUtfString(string val) { data.Add(val); }
		public void AddIntArray(int[] val) { data.Add(val); }
		public void AddSFSObject(ISFSObject val) { data.Add(val); }
		public void AddSFSArray(ISFSArray val) { data.Add(val); }

		internal SFSArray Clone() {
			SFSArray copy = new SFSArray();
			foreach (object v in data) {
				copy.data.Add(SFSValue.Copy(v));
			}
			return copy;
		}

		public override string ToString() { return "[SFSArray, size: " + data.Count + "]"; }
	}

	// Conversions shared by the containers and the variables.
	internal static class SFSValue {
		internal static int ToInt(object v) {
			if (v is int) return (int)v;
			if (v is long) return checked((int)(long)v);
			if (v is double) return checked((int)(double)v);
			return 0;
		}

		internal static long ToLong(object v) {
			if (v is int) return (int)v;
			if (v is long) return (long)v;
			if (v is double) return checked((long)(double)v);
			return 0;
		}

		internal static double ToDouble(object v) {
			if (v is int) return (int)v;
			if (v is long) return (long)v;
			if (v is double) return (double)v;
			return 0;
		}

		internal static int[] ToIntArray(object v) {
			if (v is int[]) return (int[])v;
			SFSArray arr = v as SFSArray;
			if (arr == null) return null;
			int[] result = new int[arr.Size()];
			for (int i = 0; i < result.Length; i++) {
				result[i] = arr.GetInt(i);
			}
			return result;
		}

		internal static object Copy(object v) {
			if (v is SFSObject) return ((SFSObject)v).Clone();
			if (v is SFSArray) return ((SFSArray)v).Clone();
			if (v is Array) return ((Array)v).Clone();
			return v;
		}
	}
}
