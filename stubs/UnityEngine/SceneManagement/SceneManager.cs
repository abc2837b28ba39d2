// Stand-in for UnityEngine.SceneManagement: scenes built from the host's scene table, loaded single or additive at the end of a frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		readonly string sceneName;
		internal Scene(string name) { sceneName = name; }
		public string name { get { return sceneName; } }
		public bool isLoaded { get { return SceneManager.loaded.Contains(sceneName); } }
		public bool IsValid() { return sceneName != null; }
	}

	public static class SceneManager
	{
		/// The host's scene table: for each scene name, what builds its root objects.
		public static readonly Dictionary<string, Action> table = new Dictionary<string, Action>();
		internal static readonly List<string> loaded = new List<string>();
		internal static readonly Scene DontDestroyScene = new Scene("DontDestroyOnLoad");
		static readonly List<(string, LoadSceneMode)> queue = new List<(string, LoadSceneMode)>();
		static Scene active, building;

		internal static Scene TargetScene { get { return building.IsValid() ? building : active; } }

		internal static void Reset() { loaded.Clear(); queue.Clear(); active = building = default(Scene); }

		public static Scene GetActiveScene() { return active; }
		public static Scene GetSceneByName(string name) { return new Scene(name); }
		public static bool SetActiveScene(Scene scene)
		{
			if (!scene.isLoaded)
				return false;
			active = scene;
			return true;
		}

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			Debug.Log("[scene] load " + sceneName + (mode == LoadSceneMode.Additive ? " (additive)" : ""));
			if (!table.ContainsKey(sceneName))
			{
				Debug.Log("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
				return;
			}
			queue.Add((sceneName, mode));
		}

		public static bool UnloadScene(string sceneName)
		{
			if (!loaded.Remove(sceneName))
				return false;
			foreach (GameObject go in Roots(sceneName))
				Engine.DestroyNow(go);
			if (active.name == sceneName)
				active = loaded.Count > 0 ? new Scene(loaded[0]) : default(Scene);
			return true;
		}

		static GameObject[] Roots(string sceneName)
		{
			return Engine.objects.Where(go => go.transform.parent == null && !go.isAsset && go.scene.name == sceneName).ToArray();
		}

		/// Root objects of the loaded scenes (and of DontDestroyOnLoad), for the host to show.
		public static GameObject[] GetRootObjects()
		{
			return Engine.objects.Where(go => go.transform.parent == null && !go.isAsset && !go.destroyed).ToArray();
		}

		/// Loads the scenes asked for during the frame; the host calls it at the end of each frame.
		internal static void ProcessLoads()
		{
			while (queue.Count > 0)
			{
				(string name, LoadSceneMode mode) = queue[0];
				queue.RemoveAt(0);
				if (mode == LoadSceneMode.Single)
					foreach (string s in loaded.ToArray())
						UnloadScene(s);
				LoadNow(name, mode);
			}
		}

		static void LoadNow(string name, LoadSceneMode mode)
		{
			Engine.suspend++;
			building = new Scene(name);
			try { Wiring.Build(table[name], () => Engine.objects.Where(go => go.scene.name == name).SelectMany(go => go.components).ToArray()); }
			finally
			{
				building = default(Scene);
				Engine.suspend--;
			}
			loaded.Add(name);
			if (mode == LoadSceneMode.Single || !active.IsValid())
				active = new Scene(name);
			Engine.Flush();
		}
	}
}
