// Stand-in for the Smart Localization asset (SmartLocalization): LanguageManager, reading Resources/SmartLocalizationLanguage/<code>.json.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace SmartLocalization
{
	public class LanguageManager
	{
		private const string DefaultLanguage = "en-US";

		private static LanguageManager instance;

		private Dictionary<string, string> texts = new Dictionary<string, string>();

		private LanguageManager()
		{
			ChangeLanguage(DefaultLanguage);
		}

		public static LanguageManager Instance
		{
			get
			{
				if (instance == null)
					instance = new LanguageManager();
				return instance;
			}
		}

		// A language with no file keeps the current one.
		public void ChangeLanguage(string languageCode)
		{
			Dictionary<string, string> loaded = Load(languageCode);
			if (loaded == null)
				return;
			texts = loaded;
		}

		// A key with no text gives the key itself, so string.Format and labels still get a string.
		public string GetTextValue(string key)
		{
			if (key == null)
				return string.Empty;
			string text;
			return texts.TryGetValue(key, out text) ? text : key;
		}

		private static Dictionary<string, string> Load(string languageCode)
		{
			if (string.IsNullOrEmpty(languageCode) || languageCode.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
				return null;
			string folder = Path.Combine(UnityEngine.Resources.Root, "SmartLocalizationLanguage");
			string file = Path.Combine(folder, languageCode + ".json");
			if (!File.Exists(file))
				return null;

			Dictionary<string, string> result = new Dictionary<string, string>();
			using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(file)))
			{
				foreach (JsonProperty property in document.RootElement.EnumerateObject())
				{
					JsonElement value = property.Value;
					result[property.Name] = value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText();
				}
			}
			return result;
		}
	}
}
