// The start: a console program that does what the Unity player does for this game, driven by lines as a finger would tap.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
	static Server.GameServer server;
	static Server.PaymentTokenService paymentTokens;

	public static int Main(string[] args)
	{
		// The build makes the win-chance asset with the game's own simulation: --simulate <deals per hand> <asset file>.
		if (args.Length == 3 && args[0] == "--simulate")
		{
			var avrg = new BQSimulatedWinningAvrg();
			avrg.StartSimulation(int.Parse(args[1]));
			System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(args[2])));
			System.IO.File.WriteAllText(args[2], System.Text.Json.JsonSerializer.Serialize(new { type = nameof(BQSimulatedWinningAvrg),
				avrg.allcomb3Bones, avrg.allcomb4Bones }, new System.Text.Json.JsonSerializerOptions { IncludeFields = true }));
			return 0;
		}
		server = Scenes.StartServer();
		try { paymentTokens = new Server.PaymentTokenService(server.XimpayUrl); }
		catch (Exception e) { Console.WriteLine("! payment token service at " + server.XimpayUrl + ": " + e.Message); }
		Scenes.Register();
		// --scene NAME starts at that scene, as the editor plays the scene that is open.
		Engine.Start(args.Length == 2 && args[0] == "--scene" ? args[1] : Scenes.First);
		string line;
		while (!Application.isQuitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
				continue;
			if (line == "quit")
				break;
			try { Console.Write(Run(line)); }
			catch (Exception e) { Console.WriteLine("! " + (e.GetBaseException().Message)); }
		}
		return 0;
	}

	/// Runs one input line and then one frame; returns what it prints.
	public static string Run(string line)
	{
		string[] words = line.Split(' ', 2);
		string rest = words.Length > 1 ? words[1].Trim() : "";
		string output = "";
		switch (words[0])
		{
			case "wait":
				Engine.Run(float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture));
				return "";
			case "screen":
				return Screen();
			case "type":
				Type(rest);
				break;
			case "server":
				output = server.HandIn(rest) + "\n";
				if (rest == "stop")
					paymentTokens?.Stop();
				break;
			default:
				Tap(words[0], rest);
				break;
		}
		Engine.Frame();
		return output;
	}

	/// `Type.Method args` or `Type[i].Method args`: calls the listener on the i-th active instance.
	static void Tap(string target, string rest)
	{
		int dot = target.LastIndexOf('.');
		if (dot < 0)
			throw new ArgumentException("unknown line: " + target);
		Component c = Find(target.Substring(0, dot));
		string name = target.Substring(dot + 1);
		string[] args = Split(rest);
		MethodInfo m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
			.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length)
			?? throw new ArgumentException(c.GetType().Name + " has no method " + name + " with " + args.Length + " arguments");
		object[] values = m.GetParameters().Select((p, i) => Parse(args[i], p.ParameterType)).ToArray();
		m.Invoke(c, values);
	}

	/// `type Name text`: sets the text of the active InputField on the object so named (or `Type.field`), or a Toggle's isOn.
	static void Type(string rest)
	{
		string[] words = rest.Split(' ', 2);
		string text = words.Length > 1 ? words[1] : "";
		GameObject go = Objects().FirstOrDefault(o => o.name == words[0]);
		if (go == null && words[0].Contains('.'))
		{
			int dot = words[0].LastIndexOf('.');
			Component owner = Find(words[0].Substring(0, dot));
			object field = owner.GetType().GetField(words[0].Substring(dot + 1), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.GetValue(owner);
			go = (field as GameObject) ?? (field as Component)?.gameObject;
		}
		if (go == null)
			throw new ArgumentException("no active object " + words[0]);
		if (go.GetComponent<InputField>() is InputField input)
			input.text = text;
		else if (go.GetComponent<Toggle>() is Toggle toggle)
			toggle.isOn = bool.Parse(text);
		else
			throw new ArgumentException(words[0] + " is no InputField or Toggle");
	}

	static Component Find(string spec)
	{
		int index = 0;
		int br = spec.IndexOf('[');
		if (br >= 0)
		{
			index = int.Parse(spec.Substring(br + 1, spec.Length - br - 2));
			spec = spec.Substring(0, br);
		}
		Component[] found = Objects().SelectMany(o => o.GetComponents<Component>()).Where(c => c.GetType().Name == spec).ToArray();
		if (index >= found.Length)
			throw new ArgumentException("no active " + spec + (index > 0 ? "[" + index + "]" : ""));
		return found[index];
	}

	static IEnumerable<GameObject> Objects()
	{
		return SceneManager.GetRootObjects().SelectMany(r => r.GetComponentsInChildren<Transform>()).Select(t => t.gameObject);
	}

	static string[] Split(string s)
	{
		var parts = new List<string>();
		var sb = new StringBuilder();
		bool quoted = false, any = false;
		foreach (char ch in s)
		{
			if (ch == '"') { quoted = !quoted; any = true; }
			else if (ch == ' ' && !quoted)
			{
				if (any || sb.Length > 0) parts.Add(sb.ToString());
				sb.Clear(); any = false;
			}
			else sb.Append(ch);
		}
		if (any || sb.Length > 0)
			parts.Add(sb.ToString());
		return parts.ToArray();
	}

	static object Parse(string s, System.Type t)
	{
		if (t.IsEnum)
			return Enum.Parse(t, s);
		return Convert.ChangeType(s, t, System.Globalization.CultureInfo.InvariantCulture);
	}

	/// The active objects of the loaded scenes, indented by depth, with their game scripts and what they show.
	public static string Screen()
	{
		var sb = new StringBuilder();
		sb.AppendLine("== scene " + SceneManager.GetActiveScene().name + " at " + Engine.time.ToString("0.00") + " s");
		foreach (GameObject root in SceneManager.GetRootObjects())
			Show(root, 0, sb);
		if (AndroidJavaObject.webView != null)
			sb.AppendLine("[device] web view " + AndroidJavaObject.webView);
		return sb.ToString();
	}

	static void Show(GameObject go, int depth, StringBuilder sb)
	{
		// Not drawn: an inactive object, or one hanging above the top edge it is anchored to (a banner before it slides in).
		if (!go.activeInHierarchy || (go.transform is RectTransform rt && rt.anchorMin.y == 1 && rt.anchoredPosition.y >= rt.pivot.y * rt.sizeDelta.y))
			return;
		var shown = new List<string>();
		foreach (Component c in go.GetComponents<Component>())
		{
			if (c is Text t && t.text != "")
				shown.Add("\"" + t.text.Replace("\n", "\\n") + "\"");
			else if (c is InputField f)
				shown.Add("input \"" + f.text + "\"");
			else if (c is Toggle tg)
				shown.Add(tg.isOn ? "[x]" : "[ ]");
			else if (c is Selectable s && !s.interactable)
				shown.Add("(disabled)");
			else if (c is Image img && img.enabled && img.sprite != null)
				shown.Add("[" + img.sprite.name + "]");
			else if (c.GetType().Assembly != typeof(GameObject).Assembly)
				shown.Add("<" + c.GetType().Name + ">");
		}
		sb.Append(' ', depth * 2).Append(go.name).Append(shown.Count > 0 ? " " : "").AppendLine(string.Join(" ", shown));
		for (int i = 0; i < go.transform.childCount; i++)
			Show(go.transform.GetChild(i).gameObject, depth + 1, sb);
	}
}
