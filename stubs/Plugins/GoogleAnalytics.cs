// Stand-in of the analytics plug-in: prints each event instead of sending it.
using System.Collections;
using UnityEngine;

public class GoogleAnalytics : MonoBehaviour
{
	public enum Category { plays, coins, yards, rssClick, facebookShareApp, twitterShareApp, facebookShareScore, twitterShareScore, facebookShareAchievement, twitterShareAchievement }
	
	private static GoogleAnalytics instance;
	
	public void TrackEnum(GoogleAnalytics.Category category, int value)
	{
		Debug.Log("analytics: " + category + " " + value);
	}
	
	public IEnumerator Track(string name, int value)
	{
		Debug.Log("analytics: " + name + " " + value);
		yield break;
	}
	
	public static GoogleAnalytics Instance()
	{
		if (instance == null)
		{
			instance = new GameObject("GoogleAnalytics").AddComponent(typeof(GoogleAnalytics)) as GoogleAnalytics;
			DontDestroyOnLoad(instance);
		}
		
		return instance;
	}
}
