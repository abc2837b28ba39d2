// Stand-in for the game server's data conversion: JSON text (seed, hand-in lines) to SFSObject and back.
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Nodes;
using Sfs2X.Entities.Data;

namespace Server
{
	public static class SfsJson {
		// A JSON object becomes an SFSObject. A whole number is an int if it fits, else a long, but a long where the
		// template (the value being replaced) holds a long at that key; a fraction is a double; null is left out.
		// An array of ints is an int array, of strings a string array, anything else (or empty) an SFSArray.
		public static SFSObject ToSFSObject(string json, ISFSObject template = null) {
			if (string.IsNullOrWhiteSpace(json)) return new SFSObject();
			using (JsonDocument doc = JsonDocument.Parse(json)) {
				if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new FormatException("not a JSON object: " + json);
				return ToSFSObject(doc.RootElement, template);
			}
		}

		public static SFSObject ToSFSObject(JsonElement obj, ISFSObject template) {
			SFSObject result = new SFSObject();
			foreach (JsonProperty p in obj.EnumerateObject()) {
				SFSObject old = template as SFSObject;
				object value = ToValue(p.Value, old != null ? old.GetValue(p.Name) : null);
				if (value != null) Put(result, p.Name, value);
			}
			return result;
		}

		private static object ToValue(JsonElement v, object old) {
			switch (v.ValueKind) {
			case JsonValueKind.String: return v.GetString();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			case JsonValueKind.Object: return ToSFSObject(v, old as ISFSObject);
			case JsonValueKind.Number:
				int i;
				long l;
				if (!(old is long) && v.TryGetInt32(out i)) return i;
				if (v.TryGetInt64(out l)) return l;
				return v.GetDouble();
			case JsonValueKind.Array:
				List<object> items = new List<object>();
				bool ints = true, strings = true;
				foreach (JsonElement e in v.EnumerateArray()) {
					object item = ToValue(e, null);
					items.Add(item);
					ints &= item is int;
					strings &= item is string;
				}
				if (items.Count > 0 && ints) return items.ConvertAll(x => (int)x).ToArray();
				if (items.Count > 0 && strings) return items.ConvertAll(x => (string)x).ToArray();
				SFSArray arr = new SFSArray();
				foreach (object item in items) Add(arr, item);
				return arr;
			default: return null;
			}
		}

		// Stores a boxed value with the Put method of its type.
		public static void Put(ISFSObject o, string key, object value) {
			if (value is string) o.PutUtfString(key, (string)value);
			else if (value is bool) o.PutBool(key, (bool)value);
			else if (value is int) o.PutInt(key, (int)value);
			else if (value is long) o.PutLong(key, (long)value);
			else if (value is double) o.PutDouble(key, (double)value);
			else if (value is int[]) o.PutIntArray(key, (int[])value);
			else if (value is string[]) o.PutUtfStringArray(key, (string[])value);
			else if (value is ISFSObject) o.PutSFSObject(key, (ISFSObject)value);
			else if (value is ISFSArray) o.PutSFSArray(key, (ISFSArray)value);
		}

		private static void Add(ISFSArray a, object value) {
			if (value is string) a.AddUtfString((string)value);
			else if (value is bool) a.AddBool((bool)value);
			else if (value is int) a.AddInt((int)value);
			else if (value is long) a.AddLong((long)value);
			else if (value is double) a.AddDouble((double)value);
			else if (value is int[]) a.AddIntArray((int[])value);
			else if (value is ISFSObject) a.AddSFSObject((ISFSObject)value);
			else if (value is ISFSArray) a.AddSFSArray((ISFSArray)value);
		}

		public static string ToJson(ISFSObject o) {
			return ToNode(o).ToJsonString();
		}

		private static JsonNode ToNode(object v) {
			SFSObject o = v as SFSObject;
			if (o != null) {
				JsonObject obj = new JsonObject();
				foreach (string key in o.GetKeys()) obj[key] = ToNode(o.GetValue(key));
				return obj;
			}
			ISFSArray a = v as ISFSArray;
			if (a != null) {
				JsonArray arr = new JsonArray();
				for (int i = 0; i < a.Size(); i++) arr.Add(ToNode(a.GetElementAt(i)));
				return arr;
			}
			if (v is Array) {
				JsonArray arr = new JsonArray();
				foreach (object item in (Array)v) arr.Add(ToNode(item));
				return arr;
			}
			if (v is string) return JsonValue.Create((string)v);
			if (v is bool) return JsonValue.Create((bool)v);
			if (v is int) return JsonValue.Create((int)v);
			if (v is long) return JsonValue.Create((long)v);
			if (v is double) return JsonValue.Create((double)v);
			return null;
		}
	}
}
