/*
 * Opens the social_media page in a web view to share the game, a score, an achievement or a best
 * score on one of two networks, after telling Achievements which network was used and logging an
 * analytics event. Every link is url plus index.htm, the no-cache string from Services, and a
 * media parameter, with an optional score, achievement or best value.
 */
using UnityEngine;

/*

	[* BASE ADDRESS ] 
	=> social_media/index.htm?&media=

	FACEBOOK + TWITTER
	=> FACEBOOK SHARE GAME 
	=> TWITTER SHARE GAME

	FACEBOOK + TWITTER + SCORE
	=> FACEBOOK SHARE SCORE
	=> TWITTER SHARE SCORE

	FACEBOOK + TWITTER + ACHIEVEMENTS
	=> FACEBOOK SHARE ACHIEVEMENT
	=> TWITTER SHARE ACHIEVEMENT
	
	FACEBOOK + TWITTER + BEST
	=> FACEBOOK SHARE BEST 
	=> TWITTER SHARE BEST
	
*/

public static class SocialMedia
{
    /// <summary>
    /// Set once by the static constructor from Services.host before any share method runs.
    /// </summary>
    public static string url;

    static SocialMedia()
    {
        // The trailing slash lets each method append index.htm directly.
        url = Services.host + "social_media/";
    }

    public static void FacebookShareGame()
    {
        Achievements.Instance().CheckFacebook();
        GoogleAnalytics.Instance().TrackEnum(GoogleAnalytics.Category.facebookShareApp, 1);
        // The media value picks the network; game shares add no other parameter.
        WebViews.Instance().OpenWebView(url + "index.htm" + Services.GetNoCache() + "&media=facebook");
    }

    public static void TwitterShareGame()
    {
        Achievements.Instance().CheckTwitter();
        GoogleAnalytics.Instance().TrackEnum(GoogleAnalytics.Category.twitterShareApp, 1);
        WebViews.Instance().OpenWebView(url + "index.htm" + Services.GetNoCache() + "&media=twitter");
    }

    public static void FacebookShareScore(int score)
    {
        Achievements.Instance().CheckFacebook();
        GoogleAnalytics.Instance().TrackEnum(GoogleAnalytics.Category.facebookShareScore, 1);
        WebViews.Instance().OpenWebView(url + "index.htm" + Services.GetNoCache() + "&media=facebook&score=" + score);
    }

    public static void TwitterShareScore(int score)
    {
        Achievements.Instance().CheckTwitter();
        GoogleAnalytics.Instance().TrackEnum(GoogleAnalytics.Category.twitterShareScore, 1);
        WebViews.Instance().OpenWebView(url + "index.htm" + Services.GetNoCache() + "&media=twitter&score=" + score);
    }

    public static void FacebookShareAchievement(Achievement achievement)
    {
        Achievements.Instance().CheckFacebook();
        GoogleAnalytics.Instance().TrackEnum(GoogleAnalytics.Category.facebookShareAchievement, 1);
        // The two achievement labels are joined by a space and escaped because they are free text,
        // while the integer scores are appended as they are.
        WebViews.Instance().OpenWebView(url + "index.htm" + Services.GetNoCache() + "&media=facebook&achievement=" + WWW.EscapeURL(achievement.label1 + " " + achievement.label2));
    }

    public static void TwitterShareAchievement(Achievement achievement)
    {
        Achievements.Instance().CheckTwitter();
        GoogleAnalytics.Instance().TrackEnum(GoogleAnalytics.Category.twitterShareAchievement, 1);
        WebViews.Instance().OpenWebView(url + "index.htm" + Services.GetNoCache() + "&media=twitter&achievement=" + WWW.EscapeURL(achievement.label1 + " " + achievement.label2));
    }

    public static void FacebookShareBest(int score)
    {
        Achievements.Instance().CheckFacebook();
        GoogleAnalytics.Instance().TrackEnum(GoogleAnalytics.Category.facebookShareScore, 1);
        // Best shares reuse the score analytics categories, so they are counted together with
        // score shares.
        WebViews.Instance().OpenWebView(url + "index.htm" + Services.GetNoCache() + "&media=facebook&best=" + score);
    }

    public static void TwitterShareBest(int score)
    {
        Achievements.Instance().CheckTwitter();
        GoogleAnalytics.Instance().TrackEnum(GoogleAnalytics.Category.twitterShareScore, 1);
        WebViews.Instance().OpenWebView(url + "index.htm" + Services.GetNoCache() + "&media=twitter&best=" + score);
    }
}
