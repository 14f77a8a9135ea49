/*
 * Drives the menus through Play and checks scene changes by button and back key, the first-run
 * preferences, the options controls, instruction paging, the control-scheme and level popups, and
 * the loading screen. OpenPopup names the object tagged Popup, or gives null when none is open.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
	private static string OpenPopup => GameObject.FindWithTag("Popup")?.name;

	[Fact]
	public void StartOpensTitleAndSetsTheFirstRunPrefs()
	{
		using var play = new Play();
		// After one second the scene is Splash; by three seconds Title has replaced it.
		play.Wait(1);
		Assert.Equal("Splash", play.Scene);
		play.Wait(2);
		Assert.Equal("Title", play.Scene);
		// Each first-run default is stored with its own type, and each is read with the matching
		// getter, since a getter of another type gives its default value.
		Assert.Equal(1, PlayerPrefs.GetInt("Initialized"));
		Assert.Equal(0.75f, PlayerPrefs.GetFloat("Sfx"));
		Assert.Equal("Runningback", PlayerPrefs.GetString("Player"));
	}

	[Fact]
	public void MainMenuButtonsReachTheirScreensAndBackGoesUpTheChain()
	{
		using var play = new Play();
		play.Go("BtnMore");
		foreach (var (button, scene) in new[] { ("BtnScores", "TopScores"), ("BtnShop", "Shop"), ("BtnTrophies", "Trophies"), ("BtnOptions", "Options"), ("BtnInstructions", "Instructions") })
		{
			play.Tap(button);
			play.Wait(2);
			Assert.Equal(scene, play.Scene);
			play.Device.Key("Escape");
			play.Wait(2);
			Assert.Equal("MainMenu", play.Scene);
		}
		play.Device.Key("Escape");
		play.Wait(2);
		Assert.Equal("Title", play.Scene);
		play.Device.Key("Escape");
		// No wait is needed here: Escape on Title asks to quit at once.
		Assert.True(Host.QuitRequested);
	}

	[Fact]
	public void OptionsStoreTheControlSchemeAndTheSliderVolume()
	{
		using var play = new Play();
		play.Go("BtnMore", "BtnOptions");
		play.Tap("Swipe");
		Assert.Equal("swipe", PlayerPrefs.GetString("ControlScheme"));

		play.Device.Swipe(-100, 0, "Sfx/Knob");	// 120 units left of the knob's place for 0.75 on a 432-unit track
		// 0.75 − 120/432 = 0.75 − 0.278 = 0.472, compared to three decimals.
		Assert.Equal(0.472f, PlayerPrefs.GetFloat("Sfx"), 3);
		play.Device.Swipe(1000, 0, "Sfx/Knob");
		// A swipe far past the end of the track stops at 1, and Music keeps its 0.5 default.
		Assert.Equal(1f, PlayerPrefs.GetFloat("Sfx"));
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("Music"));
	}

	[Fact]
	public void InstructionPagesMoveWithASwipeAndHomeLeaves()
	{
		using var play = new Play();
		play.Go("BtnMore", "BtnInstructions");
		play.Device.Swipe(-300, 0, "Page1");
		play.Wait(1);
		// Pages sit 768 units apart, so after the swipe to the left Page2 is at the center.
		Assert.Equal((-768f, 0f, 768f), (X("Page1"), X("Page2"), X("Page3")));
		play.Tap("BtnHome");
		play.Wait(2);
		Assert.Equal("Title", play.Scene);
	}

	private static float X(string name) => GameObject.Find(name).transform.localPosition.x;

	[Fact]
	public void PlayWithNoControlSchemeAsksForOneThenForALevel()
	{
		using var play = new Play();
		play.Go("BtnPlay");
		Assert.Equal("PopupDefaultControlScheme", OpenPopup);
		play.Tap("Tap");
		play.Wait(1);
		Assert.Equal("tap", PlayerPrefs.GetString("ControlScheme"));
		Assert.Equal("PopupSelectLevel", OpenPopup);
	}

	[Fact]
	public void AButtonOnTheLoadingScreenLoadsItsSceneAfterTheSlideOut()
	{
		// Prefs are given in the file's "type key = value" form; with a scheme already stored,
		// BtnPlay leads straight to the level buttons.
		using var play = new Play("int Initialized = 1", "string ControlScheme = tap");
		play.Go("BtnPlay", "Field");
		Assert.Equal("LoadingWebAdvertisement", play.Scene);
		play.Find<LoadingWebAdvertisement>("LoadingWebAdvertisement").OnClick("Title");	// as a button on the screen sends it
		play.Wait(5);	// the slide-out
		Assert.Equal("Title", play.Scene);
	}

	/// <summary>Popups.Open stops time and Close restarts it; an open popup takes the taps and the back key from the scene under it.</summary>
	[Fact]
	public void APopupStopsTimeAndHoldsInputUntilItCloses()
	{
		using var play = new Play();
		play.Go("BtnMore", "BtnPlay");
		Assert.Equal("PopupDefaultControlScheme", OpenPopup);
		Assert.Equal(0f, Time.timeScale);

		play.Device.Key("Escape");
		play.Tap("BtnScores");	// under the popup
		play.Wait(1);
		// Neither the back key nor the tap under the popup had any effect.
		Assert.Equal(("MainMenu", "PopupDefaultControlScheme"), (play.Scene, OpenPopup));

		play.Tap("Tap");
		play.Wait(2);
		play.Tap("Field");
		play.Wait(1);
		Assert.Null(OpenPopup);
		Assert.Equal(1f, Time.timeScale);
		play.Wait(1);
		Assert.Equal("LoadingWebAdvertisement", play.Scene);
		play.Device.Key("Escape");	// ignored, the run still loads
		play.Wait(8);
		Assert.Equal("Gameplay", play.Scene);
	}
}
