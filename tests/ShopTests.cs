using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The shop, promo codes, trophies and the rating prompt.</summary>
public class ShopTests
{
	/// <summary>Starts past the first run with these prefs and opens the Shop from Title.</summary>
	private static Play Shop(params string[] prefs)
	{
		var play = new Play(prefs.Append("int Initialized = 1").ToArray());
		play.Go("BtnShop");
		return play;
	}

	/// <summary>The list row (shop product or trophy) with this Label1 or Label2 text.</summary>
	private static Transform Row(string label) =>
		Host.Objects.Select(o => o.GetComponent<TextMesh>()).Single(t => t != null && t.name.StartsWith("Label") && t.text == label).transform.parent;

	[Fact]
	public void BuyingASlotTakesItsCostAndAddsTheSlot()
	{
		using var play = Shop("int Coins = 600");
		play.Tap("BtnBuy");
		play.Wait(1);
		Assert.Equal(1, PlayerPrefs.GetInt("Slots"));
		Assert.Equal(100, PlayerPrefs.GetInt("Coins"));
		Assert.Equal("100", play.Text("Coins"));
		Assert.Equal(0, Row("Two").localPosition.x);	// the next slot is now the one on offer
	}

	[Fact]
	public void APowerUpGoesIntoTheFirstFreeSlot()
	{
		using var play = Shop("int Coins = 250", "int Slots = 2", "string Slot_1 = Wings");
		play.Tap("BtnBuy");	// Boost: slot three and Recovery cost more than 250
		Assert.Equal("Boost", PlayerPrefs.GetString("Slot_2"));
		Assert.Equal(50, PlayerPrefs.GetInt("Coins"));
		Assert.True(GameObject.Find("Shop").transform.Find("Content/Slots/Powerups/2").renderer.enabled);
	}

	[Fact]
	public void ACharacterUnlocksAndCanThenBeSelected()
	{
		using var play = Shop("int Coins = 5000", "int Slots = 3", "string Slot_1 = Boost", "string Slot_2 = Boost", "string Slot_3 = Boost",
			"int AchievementCoinsSpent1000 = 1");
		play.Tap("BtnBuy");	// every slot is full, so only the character is for sale
		Assert.Equal(1, PlayerPrefs.GetInt("CharacterQuarterback"));
		Assert.Equal("Runningback", PlayerPrefs.GetString("Player"));
		Row("Quarterback").name = "Quarterback";	// both character rows are clones of one prefab; tell them apart
		play.Tap("Quarterback/BtnSelect");
		Assert.Equal("Quarterback", PlayerPrefs.GetString("Player"));
	}

	[Fact]
	public void AProductThatCostsMoreThanTheCoinsHeldCannotBeBought()
	{
		using var play = Shop("int Coins = 100");
		Assert.False(Row("One").Find("BtnBuy").collider.enabled);
		Assert.False(play.Device.Tap("BtnBuy"));
		Assert.Equal(100, PlayerPrefs.GetInt("Coins"));
	}

	[Fact]
	public void AShortDescriptionKeepsItsTitle()
	{
		using var play = Shop();
		Assert.Equal("<b>Boost</b>\n\nSprint ahead for 50 yards.", Row("Boost").Find("Description").GetComponent<TextMesh>().text);
	}

	private static void Redeem(Play play, string code)
	{
		play.Tap("BtnPlayer");
		play.Device.Run("type " + code);
		play.Device.Key("Return");
		play.Wait(1);
		play.Tap("BtnSubmit");
	}

	[Fact]
	public void FootballAddsFiveHundredCoinsOnceAndAnUnknownCodeIsInvalid()
	{
		using var play = Shop();
		play.Tap("BtnRedeemCode");
		play.Wait(2);
		Redeem(play, "football");
		Assert.Equal("+ 500 COINS!", play.Text("TxtResponse2"));
		Assert.Equal(500, PlayerPrefs.GetInt("Coins"));
		play.Tap("BtnSubmit");
		Assert.Equal("CODE ALREADY REDEEMED", play.Text("TxtResponse2"));
		Redeem(play, "nope");
		Assert.Equal("INVALID CODE", play.Text("TxtResponse2"));
		Assert.Equal(500, PlayerPrefs.GetInt("Coins"));
	}

	[Fact]
	public void TrophiesShowYardsPerLevelCoinsSpentAndWhichAchievementsAreEarned()
	{
		using var play = new Play("int Initialized = 1", "int Yards = 1234", "int YardsNewYork = 56", "int CoinsSpent = 1500", "int AchievementCoinsSpent1000 = 1");
		play.Go("BtnMore", "BtnTrophies");
		Assert.Equal("1,234", play.Text("Yards"));
		Assert.Equal("56", play.Text("YardsNewYork"));
		Assert.Equal("1,500", play.Text("Coins"));
		Assert.Equal(0.5f, Row("Big").Find("Icon").renderer.material.mainTextureOffset.x);	// Big Spender: earned
		Assert.Equal(0f, Row("First").Find("Icon").renderer.material.mainTextureOffset.x);
	}

	/// <summary>Starts on the third launch two days after the last prompt, answers the rating prompt if it opens, leaves
	/// the app and comes back (as after the store that Rate opens), sees Title and keeps the prefs for the next start; true when it opened.</summary>
	private static bool Prompted(ref string[] prefs, string answer)
	{
		var due = prefs.Where(l => !l.Contains("RatingPrompt =")).Append("int LaunchesSinceRatingPrompt = 2")
			.Append("string DateSinceRatingPrompt = " + DateTime.Now.AddDays(-2));
		using var play = new Play(due.ToArray());
		play.Wait(3);
		bool opened = play.Log.Contains("popup opened: PopupRateThisGame");
		if (opened) play.Tap(answer);
		play.Device.Run("away");
		play.Wait(1);
		Assert.Equal("Title", play.Scene);
		prefs = File.ReadAllLines(play.PrefsFile);
		return opened;
	}

	[Fact]
	public void RatingPromptOpensWhenDueLaterAsksAgainAndNeverOrRateStopsIt()
	{
		foreach (var stop in new[] { "BtnNever", "BtnRateGame" })
		{
			string[] prefs = { "int Initialized = 1" };
			Assert.True(Prompted(ref prefs, "BtnRemindMe"));
			Assert.True(Prompted(ref prefs, stop));
			Assert.False(Prompted(ref prefs, null));
		}
	}
}
