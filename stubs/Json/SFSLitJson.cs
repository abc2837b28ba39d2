// Stand-in for SFSLitJson (the LitJSON copy shipped with the SmartFox client): JsonMapper.ToObject and JsonData.
// A thin wrapper over System.Text.Json.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace SFSLitJson
{
	public static class JsonMapper {
		// Null or empty text gives null; malformed text throws System.Text.Json.JsonException.
		public static JsonData ToObject(string json) {
			if (string.IsNullOrEmpty(json)) return null;
			JsonNode node = JsonNode.Parse(json);
			return node != null ? new JsonData(node) : null;
		}
	}

	public class JsonData {
		private readonly JsonNode node;

		internal JsonData(JsonNode node) {
			this.node = node;
		}

		public bool IsObject { get { return node is JsonObject; } }
		public bool IsArray { get { return node is JsonArray; } }
		public bool IsString { get { string s; return node is JsonValue && ((JsonValue)node).TryGetValue(out s); } }

		// An object's member names; empty for anything else.
		public ICollection<string> Keys {
			get {
				List<string> keys = new List<string>();
				JsonObject obj = node as JsonObject;
				if (obj != null) {
					foreach (KeyValuePair<string, JsonNode> kv in obj) {
						keys.Add(kv.Key);
					}
				}
				return keys;
			}
		}

		// Members of an object or elements of an array; 0 for anything else.
		public int Count {
			get {
				if (node is JsonObject) return ((JsonObject)node).Count;
				if (node is JsonArray) return ((JsonArray)node).Count;
				return 0;
			}
		}

		// A missing member or a JSON null gives null.
		public JsonData this[string key] {
			get {
				JsonNode child = ((JsonObject)node)[key];
				return child != null ? new JsonData(child) : null;
			}
		}

		public JsonData this[int index] {
			get {
				JsonNode child = ((JsonArray)node)[index];
				return child != null ? new JsonData(child) : null;
			}
		}

		// The string itself for a string node, the JSON text otherwise.
		public override string ToString() {
			string s;
			JsonValue value = node as JsonValue;
			if (value != null && value.TryGetValue(out s)) return s;
			return node.ToJsonString();
		}
	}
}
