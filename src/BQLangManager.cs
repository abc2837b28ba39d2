using UnityEngine;
using SmartLocalization;

/// <summary>
/// Texts of the game data that are not in the UI: mission names and descriptions, read from the
/// current language by the keys "Mission.Name.&lt;quest id&gt;" and "Mission.Desc.&lt;quest id&gt;".
/// </summary>
public class BQLangManager : BQSingleton<BQLangManager>
{
	private bool bLoaded = false;

	void Awake()
	{
		DontDestroyOnLoad(this);
	}

	/// <summary>
	/// The language itself is chosen by BQOption.LoadOption; this reads its texts once, at start,
	/// rather than at the first text shown.
	/// </summary>
	public void LoadLangData()
	{
		if (bLoaded)
			return;

		// The first use of LanguageManager reads the current language's file.
		bLoaded = LanguageManager.Instance != null;
	}

	public string GetMissionName(int nQuestId)
	{
		return LanguageManager.Instance.GetTextValue("Mission.Name." + nQuestId.ToString());
	}

	public string GetMissionDescription(int nQuestId)
	{
		return LanguageManager.Instance.GetTextValue("Mission.Desc." + nQuestId.ToString());
	}
}
