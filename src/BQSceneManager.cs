using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Switches the main scene and tells which one is current. Scene names are those in LevelNames.
/// </summary>
public class BQSceneManager : BQSingleton<BQSceneManager>
{
	void Awake()
	{
		DontDestroyOnLoad(this);
	}

	/// <summary>
	/// Loads the scene alone: every loaded scene is unloaded, only DontDestroyOnLoad objects stay.
	/// </summary>
	public void ChangeScene(string strSceneName)
	{
		SceneManager.LoadScene(strSceneName, LoadSceneMode.Single);
	}

	public bool IsMainScene()
	{
		return SceneManager.GetActiveScene().name == LevelNames.lvMain;
	}

	public bool IsGameScene()
	{
		return SceneManager.GetActiveScene().name == LevelNames.lvGame;
	}
}
