/*
 * Checks that Logo asks for Intro after its delay, between 0.1 and 0.2 s, and not sooner. Intro's
 * entry in the scene table is replaced with an empty action.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LogoTests : Play
{
	[Fact]
	public void LogoAsksForIntroAfterItsDelayNotBefore()
	{
		SceneManager.table["Intro"] = () => { };
		Engine.Start(Scenes.First);
		Assert.NotNull(UILogoView.active);

		Engine.Run(0.1f);
		Assert.False(SceneManager.GetSceneByName("Intro").isLoaded);

		Engine.Run(0.1f);
		Assert.True(SceneManager.GetSceneByName("Intro").isLoaded);
		Assert.False(SceneManager.GetSceneByName("Logo").isLoaded);
		Assert.Empty(Engine.errors);
	}
}
