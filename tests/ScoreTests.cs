/*
 * xUnit tests that drive the game through Play and check the top-scores screen, the leaderboards
 * client's request counter and the loading screen's ad. OwnServer points Services.host at a
 * private GameServer, so a test controls the board's contents or leaves nothing listening. Restore
 * points the host back at Play.Server. Leaving a using block or finally restores the host, so
 * later steps talk to the shared server again.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using GameServerStandIn;
using UnityEngine;
using Xunit;

/// <summary>Top scores, the leaderboards client and the loading screen's ad.</summary>
public class ScoreTests
{
	/// <summary>A game server stand-in of the test's own on a free port, started or not (a server that is down);
	/// Services.host points at it until disposed, then back at Play.Server.</summary>
	private sealed class OwnServer : IDisposable
	{
		private readonly GameServer server;

		public OwnServer(bool running)
		{
			// Binding to port 0 lets the OS pick a free port. The listener is stopped before the
			// GameServer can start on that port, so the port is not held twice.
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			server = new GameServer(((IPEndPoint)listener.LocalEndpoint).Port);
			listener.Stop();
			if (running) server.Start();
			// When running is false, nothing listens on this port, so every request from the game
			// fails to connect.
			Services.host = "http://127.0.0.1:" + server.Port + "/";
		}

		public void Submit(string category, string name, int score)
		{
			using var http = new HttpClient();
			// The server's reply to a submit must be exactly "ok", or the test fails here.
			Assert.Equal("ok", http.GetStringAsync(Services.host + "leaderboards/submit?category=" + category + "&name=" + name + "&score=" + score).Result);
		}

		public void Dispose()
		{
			server.Dispose();
			Restore();
		}
	}

	private static void Restore() => Services.host = "http://127.0.0.1:" + Play.Server.Port + "/";

	[Fact]
	public void TopScoresListsTheBoardBestFirstAndTogglesToMonthly()
	{
		using var play = new Play("int Initialized = 1", "int PersonalBest = 4321");
		using var server = new OwnServer(true);
		server.Submit("Game", "AAA", 300);
		server.Submit("Game", "BBB", 1200);
		server.Submit("Monthly", "MMM", 700);
		play.Go("BtnMore", "BtnScores");
		Assert.Equal("BBB\nAAA", play.Text("TxtNames"));
		// Scores are shown best first with thousands separators and two spaces before "yds", so
		// 1200 becomes "1,200  yds".
		Assert.Equal("1,200  yds\n300  yds", play.Text("TxtScores"));
		Assert.Equal("4,321  yds", play.Text("TxtPlayer"));
		play.Tap("BtnToggleCategory");
		play.Wait(1);
		// The monthly board lists the Game entries too, ordered 1200, 700, 300.
		Assert.Equal("BBB\nMMM\nAAA", play.Text("TxtNames"));
		// This only checks that the tap shifted the toggle's texture offset to 0.5.
		Assert.Equal(0.5f, play.Find<Renderer>("BtnToggleCategory").material.mainTextureOffset.x);
	}

	[Fact]
	public void AnEmptyBoardShowsNothing()
	{
		using var play = new Play();
		using var server = new OwnServer(true);
		play.Go("BtnMore", "BtnScores");
		Assert.Equal("", play.Text("TxtNames"));
		Assert.Equal("", play.Text("TxtScores"));
	}

	[Fact]
	public void AServerThatIsDownShowsUnableToDownloadAndTheToggleStillLoads()
	{
		using var play = new Play();
		using (new OwnServer(false))
		{
			play.Go("BtnMore", "BtnScores");
			Assert.Equal("Unable to download.", play.Text("TxtNames"));
		}
		play.Tap("BtnToggleCategory");	// ignored while a request counts as running
		play.Wait(1);
		// The host points at Play.Server again here, so this load can succeed.
		Assert.NotEqual("Unable to download.", play.Text("TxtNames"));
	}

	[Fact]
	public void AFailedSubmitAndAPageForABoardLeaveNoRequestRunning()
	{
		using var play = new Play();
		var boards = Leaderboards.Instance();
		using (new OwnServer(false))
		{
			boards.SubmitGlobalScore("AAA");
			// The connection counter is 1 while the submit is in flight and must fall back to 0
			// once it fails.
			Assert.Equal(1, boards.connection);
			play.Wait(0.5f);
			Assert.Equal(0, boards.connection);
		}
		Services.host += "social_media/index.htm?";	// every request gets the share page
		try
		{
			boards.StartCoroutine(boards.LoadGlobalScores("Game"));
			play.Wait(0.5f);
		}
		finally { Restore(); }
		// An HTML reply still ends the request and fills no scores. The raw text keeps the page as
		// it was received.
		Assert.Equal(0, boards.connection);
		Assert.Empty(boards.globalScores);
		Assert.StartsWith("<html>", boards.globalScoresRaw);
	}

	[Fact]
	public void LoadingScreenShowsAHintAndTheDownloadedAdThenStartsTheRun()
	{
		using var play = new Play("int Initialized = 1", "string ControlScheme = tap");
		play.Go("BtnPlay", "Field");
		Assert.Equal("LoadingWebAdvertisement", play.Scene);
		Assert.StartsWith("Loading/load_hint", play.Find<Renderer>("Hint").material.mainTexture.name);
		// These waits assume the ad arrives within 3 seconds and the run starts within another 3.
		play.Wait(3);
		var ad = play.Find<Renderer>("Ad").material.mainTexture;
		Assert.Equal((320, 50), (ad.width, ad.height));
		play.Wait(3);
		Assert.Equal("Gameplay", play.Scene);
	}
}
