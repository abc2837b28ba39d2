// Stand-in for UnityEngine.Resources: assets read from JSON files under Resources/ in the output folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace UnityEngine
{
	public static class Resources
	{
		public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		internal static void ClearCache() { cache.Clear(); }

		public static Object Load(string path)
		{
			path = path.TrimEnd('/');
			if (cache.TryGetValue(path, out Object found) && found != null)
				return found;
			string file = Path.Combine(Root, path + ".json");
			if (!File.Exists(file))
				return null;
			Object asset = Wiring.FromJson((JsonObject)JsonNode.Parse(File.ReadAllText(file)), Path.GetFileName(path));
			cache[path] = asset;
			return asset;
		}

		public static T Load<T>(string path) where T : Object { return Load(path) as T; }

		/// Every asset of the type in a folder.
		public static Object[] LoadAll(string path, Type type)
		{
			path = path.TrimEnd('/');
			var all = new List<Object>();
			string dir = Path.Combine(Root, path);
			if (Directory.Exists(dir))
				foreach (string file in Directory.GetFiles(dir, "*.json", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
					all.Add(Load(Path.GetRelativePath(Root, file)[..^5].Replace('\\', '/')));
			else if (Load(path) is Texture2D sheet)
			{
				// A sliced texture: the sprites cut from it, named <texture>_<n> as the editor names them.
				for (int i = 0; i < sheet.sprites.Length; i++)
					if (sheet.sprites[i] == null)
						sheet.sprites[i] = new Sprite { name = sheet.name + "_" + i };
				all.AddRange(sheet.sprites);
			}
			return all.Where(type.IsInstanceOfType).ToArray();
		}

		public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
	}
}
