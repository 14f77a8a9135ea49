using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void StartOpensTitleAndSetsTheFirstRunPrefs()
	{
		using var play = new Play();
		play.Wait(1);
		Assert.Equal("Splash", play.Scene);
		play.Wait(2);
		Assert.Equal("Title", play.Scene);
		Assert.Equal(1, PlayerPrefs.GetInt("Initialized"));
		Assert.Equal(0.75f, PlayerPrefs.GetFloat("Sfx"));
		Assert.Equal("Runningback", PlayerPrefs.GetString("Player"));
	}
}
