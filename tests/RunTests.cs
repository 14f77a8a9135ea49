/*
 * Plays runs in the Gameplay scene through Play and checks distance, spawning, lane changes, jumps
 * over holes, slots, pause, recovery, achievements, the game-over chain with its score and contest
 * servers, and the object pools. Start stores prefs for a returning player who uses tap controls,
 * waits for Title, then selects the level and loads Gameplay directly. RunUntil leaves the runner
 * alone until a named popup appears.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

public class RunTests
{
	/// <summary>Starts a run on the level from Title, the way the loading screen does.</summary>
	private static Play Start(string level = "Field", params string[] prefs)
	{
		var play = new Play(new[] { "int Initialized = 1", "string ControlScheme = tap", "int Instructions = 1" }.Concat(prefs).ToArray());
		// Three seconds take the game past Splash to Title before the scene is switched.
		play.Wait(3);
		Levels.Instance().Select(level);
		Scenes.Instance().LoadScene("Gameplay");
		play.Wait(0.1f);
		return play;
	}

	private static Player Runner => GameObject.FindWithTag("Player").GetComponent<Player>();

	/// <summary>Runs on, touching nothing, until the runner is tackled and the chain opens the popup, then lets it slide in.</summary>
	private static void RunUntil(Play play, string popup)
	{
		// This allows up to 240 half-second waits, or 120 s of play; on failure the message shows
		// the last 15 log lines that are not sounds.
		for (int i = 0; i < 240 && !Open(popup); i++) play.Wait(0.5f);
		Assert.True(Open(popup), popup + " never opened\n" + string.Join("\n", play.Log.Where(l => !l.StartsWith("sound")).TakeLast(15)));
		play.Wait(1.5f);
	}

	/// <summary>
	/// Instantiated popups carry the (Clone) suffix, so both names are tried; a missing GameObject
	/// converts to false.
	/// </summary>
	private static bool Open(string popup) => GameObject.Find(popup) || GameObject.Find(popup + "(Clone)");

	[Fact]
	public void ARunAdvancesSpawnsEnemiesAndCoinsAndChangesLanesOnTap()
	{
		using var play = Start();
		play.Wait(8);
		// Eight seconds of running reach 53 yards, and the text has two spaces before yds.
		Assert.StartsWith("53  yds", play.Text("TxtYards"));
		Assert.Contains(ObjectPools.Instance().GetEnemies(), e => e.enabled);
		Assert.Contains(Host.Objects.Select(o => o.GetComponent<Powerup>()), p => p != null && p.enabled && p.type == PowerupType.Money);
		// A tap low on the left edge moves the runner one lane to the left, to x = -1.8.
		play.Tap("50 100");
		play.Wait(1);
		Assert.Equal(-1.8f, Runner.transform.position.x, 2);
	}

	[Fact]
	public void ANewYorkRunPlacesItsPropsOnTheTiles()
	{
		using var play = Start("NewYork");
		play.Wait(3);
		Assert.Contains(Host.Objects.Select(o => o.GetComponent<Prop>()), p => p != null && p.enabled && p.transform.parent.GetComponent<Tile>().enabled);
	}

	[Fact]
	public void AStoredPowerupIsUsedFromItsSlotAndTheSlotEmpties()
	{
		using var play = Start("Field", "int Slots = 1", "string Slot_1 = Boost");
		play.Wait(1);
		play.Tap("Slots/1");
		// Using the slot clears its pref to the empty string and starts a boost.
		Assert.Equal("", PlayerPrefs.GetString("Slot_1"));
		Assert.True(Runner.GetBoost() > 0);
	}

	[Fact]
	public void PauseStopsTimeAndCloseResumes()
	{
		using var play = Start();
		play.Wait(1);
		play.Tap("BtnPause");
		Assert.True(GameObject.Find("PopupPaused"));
		var yards = play.Text("TxtYards");
		play.Wait(1);
		// While the game is paused the yard text stays the same, and after the popup closes it
		// moves again.
		Assert.Equal(yards, play.Text("TxtYards"));
		play.Tap("BtnClose");
		play.Wait(1);
		Assert.False(GameObject.Find("PopupPaused"));
		Assert.NotEqual(yards, play.Text("TxtYards"));
	}

	[Fact]
	public void TheFirstRunsInstructionsPopupClosesAndTheRunGoesOn()
	{
		using var play = Start("Field", "int Instructions = 0");
		// With Instructions at 0, the popup is open and time is stopped as soon as the run starts.
		Assert.Equal(0, Time.timeScale);
		play.Tap("BtnClose");
		play.Wait(1);
		Assert.Equal(1, Time.timeScale);
		Assert.DoesNotContain("PopupInstructions", play.Shown());
	}

	[Fact]
	public void AJumpTakenJustBeforeAHoleClearsItAndCountsIt()
	{
		using var play = new Play("int Initialized = 1", "string ControlScheme = tap", "int Instructions = 1");
		play.Go("BtnPlay", "Field");	// this run's first hole lies in the runner's lane at about 108 yards
		Hole hole = null;
		// Steps one frame at a time, at most 2400 steps, until an enabled hole lies in the
		// runner's lane with its near edge 0 to 2 units ahead.
		for (int i = 0; i < 60 * 40 && hole == null; i++)
		{
			play.Device.Step();
			hole = ObjectPools.Instance().GetHoles().FirstOrDefault(h => h.enabled && Mathf.Abs(h.transform.position.x - Runner.transform.position.x) < 0.5f
				&& h.GetBoxCollider().bounds.min.z - Runner.transform.position.z is > 0 and < 2);
		}
		Assert.NotNull(hole);
		play.Tap("320 800");	// the upper half jumps
		play.Wait(1);
		Assert.False(Runner.GetDead());
		// Landing more than a unit past the hole's far edge shows that the jump cleared it.
		Assert.True(Runner.transform.position.z > hole.GetBoxCollider().bounds.max.z + 1);
		Assert.Equal(1, Runner.GetHolesJumped());
	}

	/// <summary>Every tile has one layout, with a hole in the left lane: the next tile takes that layout again.</summary>
	[Fact]
	public void ATileWithOneLayoutHavingHolesFollowsItselfWithoutFreezing()
	{
		using var play = new Play("int Initialized = 1", "string ControlScheme = tap", "int Instructions = 1");
		var folder = Path.Combine(Path.GetTempPath(), "data-" + Guid.NewGuid());
		// The whole resources folder is copied, so only tiles.xml differs.
		foreach (var file in Directory.GetFiles(Host.ResourcesFolder, "*", SearchOption.AllDirectories))
		{
			var copy = Path.Combine(folder, Path.GetRelativePath(Host.ResourcesFolder, file));
			Directory.CreateDirectory(Path.GetDirectoryName(copy));
			File.Copy(file, copy);
		}
		// Tiles 1 to 3 each get one easy layout with a single row 1,0,0, which puts a hole in the
		// left lane.
		File.WriteAllText(Path.Combine(folder, "XML", "tiles.xml"), "<doc><tiles>" + string.Concat(new[] { 1, 2, 3 }.Select(id =>
			"<tile id=\"" + id + "\"><layouts><layout difficulty=\"easy\"><holes><row>1,0,0</row></holes></layout></layouts></tile>")) + "</tiles></doc>");
		Host.ResourcesFolder = folder;
		play.Wait(3);
		Levels.Instance().Select("Field");
		Scenes.Instance().LoadScene("Gameplay");
		// The run goes on a background thread, so a freeze fails the join after 60 s instead of
		// hanging the tests.
		var run = new Thread(() => play.Wait(25)) { IsBackground = true };
		run.Start();
		Assert.True(run.Join(TimeSpan.FromSeconds(60)), "the run froze");
		Directory.Delete(folder, true);
		Assert.DoesNotContain(play.Log, l => l.StartsWith("error"));
		// An enabled hole beyond z 300 shows that tiles kept being laid.
		Assert.Contains(ObjectPools.Instance().GetHoles(), h => h.enabled && h.transform.position.z > 300);
	}

	[Fact]
	public void ATackleWithARecoveryInASlotOffersItAndUsingItRunsOn()
	{
		using var play = Start("Field", "int Slots = 1", "string Slot_1 = Recovery");
		RunUntil(play, "PopupRecovery");
		play.Tap("BtnUseRecovery");
		play.Wait(1);
		Assert.False(Runner.GetDead());
		// Using the recovery empties its slot, and the runner keeps moving afterwards.
		Assert.Equal("", PlayerPrefs.GetString("Slot_1"));
		var z = Runner.transform.position.z;
		play.Wait(1);
		Assert.True(Runner.transform.position.z > z);
	}

	[Fact]
	public void AnAchievementReachedInARunIsStoredPaidAndShownOnce()
	{
		using var play = Start();
		play.Wait(16);
		// Sixteen seconds take the run past 100 yards, which stores that achievement and pays 50
		// coins.
		Assert.Equal(1, PlayerPrefs.GetInt("AchievementYardsInOneRun100"));
		Assert.Equal(50, PlayerPrefs.GetInt("Coins"));
		RunUntil(play, "PopupAchievementEarned");
		Assert.Contains("+ 50 coins!", play.Text("Label1"));
		play.Tap("BtnClose");
		play.Wait(2);
		Assert.False(Open("PopupAchievementEarned"));
		// Once the popup is closed, no achievement is left in the queue.
		Assert.Equal(0, Achievements.Instance().GetAmountInQueue());
	}

	[Fact]
	public void GameOverSavesTheStatsAndAQualifyingScoreReachesTheBoard()
	{
		// The 9950 stored yards let this run earn Season Runner, and a personal best of 5 is
		// beaten by any run.
		using var play = Start("Field", "int Coins = 7", "int Yards = 9950", "int PersonalBest = 5");
		RunUntil(play, "PopupAchievementEarned");
		int yards = (int)GameObject.Find("Scroller").GetComponent<Scroller>().GetYards();
		int money = Runner.GetMoney();
		Assert.Equal(7 + 50 + 500 + money, PlayerPrefs.GetInt("Coins"));	// First Down and Season Runner
		Assert.Equal(9950 + yards, PlayerPrefs.GetInt("Yards"));
		Assert.Equal(yards, PlayerPrefs.GetInt("PersonalBest"));
		play.Tap("BtnClose");	// the next popup opens in the same frame
		play.Wait(1.5f);
		Assert.Contains("+ 50 coins!", play.Text("Label1"));
		play.Tap("BtnClose");
		RunUntil(play, "PopupEnterName");
		play.Tap("BtnPlayer");
		// The typed name shows up on the server's board in upper case as ZQX, next to the yards.
		play.Device.Run("type zqx");
		play.Device.Run("key Return");
		play.Wait(1);
		play.Tap("BtnSubmit");
		RunUntil(play, "PopupGameOver");
		Assert.Equal(yards + "  yds", play.Text("TxtYards"));
		Assert.Contains("ZQX," + yards, Play.Server.Scores("Game"));
	}

	[Fact]
	public void TheContestsChancesCountEntriesAtTheYardMarksAndEnterSendsThem()
	{
		using var play = Start();
		play.Wait(16);
		var gameplay = GameObject.FindWithTag("Scene").GetComponent<Gameplay>();
		// One chance has been counted by sixteen seconds.
		Assert.Equal(1, gameplay.chancesToWin);
		RunUntil(play, "PopupAchievementEarned");
		play.Tap("BtnClose");
		RunUntil(play, "PopupEnterName");
		play.Tap("BtnClose");
		RunUntil(play, "PopupGameOver");
		int before = Play.Server.Entries.Count;
		play.Tap("BtnEnter");
		play.Wait(0.5f);
		Assert.Equal(before + 1, Play.Server.Entries.Count);
		// Enter sends exactly one entry, carrying the run's count of chances.
		Assert.Equal(gameplay.chancesToWin, Play.Server.Entries.Last().Chances);
	}

	[Fact]
	public void PoolsGiveFreeCopiesOnlyAndAchievementsPayOnce()
	{
		using var play = Start();
		var pools = ObjectPools.Instance();
		var gift = pools.GetGameObjectByPath("Powerups/GiftCard");
		Assert.NotNull(gift);
		gift.enabled = true;
		// Once enabled, the copy is taken, so no free GiftCard is left; an unknown path also gives
		// null.
		Assert.Null(pools.GetGameObjectByPath("Powerups/GiftCard"));
		Assert.Null(pools.GetGameObjectByPath("Powerups/Nothing"));
		int coins = PlayerPrefs.GetInt("Coins");
		Achievements.Instance().CheckCoinsSpent(5000);
		Achievements.Instance().CheckCoinsSpent(5000);
		// Two checks at 5000 pay 100 coins and queue the achievement only once.
		Assert.Equal(coins + 100, PlayerPrefs.GetInt("Coins"));
		Assert.Equal(1, Achievements.Instance().GetAmountInQueue());
	}
}
