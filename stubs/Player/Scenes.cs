// The scene table of the Unity player: for each scene the scripts load, its root behaviours and the few values a blank can't give.
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Scenes
{
	public const string First = "Logo";

	/// Fills the engine's scene table; the Player and the tests call it once before loading the first scene.
	public static void Register()
	{
		SceneManager.table["Logo"] = () => Root<UILogoView>();
	}

	static T Root<T>() where T : Component
	{
		return new GameObject(typeof(T).Name).AddComponent<T>();
	}
}
