using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// A fresh player for each test: the engine emptied, PlayerPrefs in a file of its own, the scene table and the server.
public abstract class Play : IDisposable
{
	protected Server.GameServer server;

	protected Play()
	{
		Engine.Reset();
		Facebook.Unity.FB.LogOut();
		PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "bq-prefs-" + Guid.NewGuid() + ".json");
		Scenes.Register();
		server = Scenes.StartServer();
	}

	public virtual void Dispose()
	{
		server.Stop();
		File.Delete(PlayerPrefs.path);
		Engine.Reset();
	}

	protected static bool Loaded(string scene) { return SceneManager.GetSceneByName(scene).isLoaded; }

	/// What the Player's `screen` prints: the active objects and their texts.
	protected static string Screen() { return Program.Screen(); }

	/// Loads Intro and logs in through the signed-in Facebook user; ends in Main with the prompt chain waiting.
	protected void LoginAsFacebook()
	{
		Engine.Start("Intro");
		Engine.Run(0.5f);
		UILoginView.active.OnFacebookLoginBtn();
		Engine.Run(1f);
		Assert.True(Loaded("Main"), Screen());
	}

	/// Loads Intro and logs in as a guest, as a first start would after its tap; ends in Main.
	protected void LoginAsGuest()
	{
		Engine.Start("Intro");
		Engine.Run(0.5f);
		UILoginView.active.OnGuestLoginBtn();
		Engine.Run(1f);
		Assert.True(Loaded("Main"), Screen());
	}
}
