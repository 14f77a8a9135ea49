/*
 * xUnit tests for the title screen's news ticker. They cover its words, its link into the web
 * view, the share button, and the sorry messages for HTML pages, an unreachable server and no
 * internet. Tests that change Play.Server.News reset it in finally, because the first test expects
 * the server's default news.
 */
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

public class TickerTests
{
	/// <summary>
	/// Joins the text of every TextMesh under the Feed with single spaces, so the ticker can be
	/// compared as one string.
	/// </summary>
	private static string Ticker(Play play) => string.Join(" ", play.Find<RssFeed>("Feed").gameObject.GetComponentsInChildren<TextMesh>().Select(t => t.text));

	[Fact]
	public void TitleTickerShowsTheServersNewsAndItsLinkOpensTheWebView()
	{
		using var play = new Play();
		play.Go();
		Assert.Equal("Welcome to the game! Read the latest news from the field.", Ticker(play));
		play.Wait(2);	// the link word scrolls into view
		// The ticker's words are cloned objects, so the link is found by its clone name.
		play.Tap("TxtRss(Clone)");
		Assert.Contains("web view: " + Services.host + "news.htm", play.Log);

		play.Tap("BtnFacebook");
		var share = play.Log.Last(l => l.StartsWith("web view: "));
		Assert.StartsWith("web view: " + Services.host + "social_media/index.htm?", share);
		Assert.EndsWith("&media=facebook", share);
	}

	[Fact]
	public void AWordOfTabsAloneLeavesTheOtherWordsOnTheTicker()
	{
		Play.Server.News = "Kickoff \t at noon";
		try
		{
			using var play = new Play();
			play.Go();
			// The tab-only word stays on the ticker as an empty text, and the join turns it into a
			// double space.
			Assert.Equal("Kickoff  at noon", Ticker(play));
		}
		finally { Play.Server.News = null; }
	}

	[Fact]
	public void TickerSaysSorryForAnHtmlPageADeadServerOrNoInternet()
	{
		try
		{
			foreach (var page in new[] { "<!DOCTYPE html><title>Error</title>", "<html><body>Service Unavailable</body></html>" })
			{
				Play.Server.News = page;
				using var play = new Play();
				play.Go();
				Assert.Equal("Sorry, unable to connect to RSS feed.", Ticker(play));
			}
		}
		finally { Play.Server.News = null; }

		using (var play = new Play())
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			// The listener is stopped before the game connects, so the port has no server.
			Services.host = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
			listener.Stop();
			play.Go();
			Assert.Equal("Sorry, unable to connect to RSS feed.", Ticker(play));
		}

		using (var play = new Play())
		{
			// With reachability set to NotReachable, the ticker shows the no-internet message and
			// not the feed message.
			Host.Reachability = NetworkReachability.NotReachable;
			play.Go();
			Assert.Equal("Sorry, unable to connect to the internet.", Ticker(play));
		}
	}
}
