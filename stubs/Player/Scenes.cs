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
		SceneManager.table["Intro"] = () =>
		{
			var scene = Root<UIIntroScene>();
			Child<UILoginView>(scene);
			Child<UIUpdateClientWarningPop>(scene);
		};
		SceneManager.table["Main"] = () =>
		{
			var scene = Root<UIMainScene>();
			Child<UIMainLobbyView>(scene);
			// Lobby
			// Shop, mail box and missions
			// Friends
			// Rooms
		};
	}

	/// The game-server stand-in, at the sign-up address that BQNetManager's settings name; BQ_SERVER_SEED may name its seed file.
	public static Server.GameServer StartServer(string seed = null)
	{
		var net = (BQNetManager)System.Activator.CreateInstance(typeof(BQNetManager));
		var server = new Server.GameServer(seed ?? System.Environment.GetEnvironmentVariable("BQ_SERVER_SEED"));
		server.Listen(net.strSignupHost, net.nSignupPort);
		return server;
	}

	static T Root<T>() where T : Component
	{
		return new GameObject(typeof(T).Name).AddComponent<T>();
	}

	/// Scene objects sit under the scene's hub, as in a canvas, so that it finds its popups.
	static T Child<T>(Component parent) where T : Component
	{
		var go = new GameObject(typeof(T).Name);
		go.transform.SetParent(parent.transform, false);
		return go.AddComponent<T>();
	}
}
