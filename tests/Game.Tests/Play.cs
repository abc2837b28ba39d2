using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// A fresh player for each test: the engine emptied, PlayerPrefs in a file of its own, the scene table registered.
public abstract class Play : IDisposable
{
	protected Play()
	{
		Engine.Reset();
		PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "bq-prefs-" + Guid.NewGuid() + ".json");
		Scenes.Register();
	}

	public virtual void Dispose()
	{
		File.Delete(PlayerPrefs.path);
		Engine.Reset();
	}
}
