using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class ScoreData
{
	public string player = string.Empty;
	public int score;
}

/// <summary>
/// Client of the game server's leaderboards. A board reply is "none" when empty, else one
/// "player,score" line per entry, best first, at most 10.
/// </summary>
[System.Serializable]
public class Leaderboards : MonoBehaviour
{
	private const int boardSize = 10;
	
	// Number of requests running; 0 when none runs, whatever way the last one ended.
	public int connection;
	public ScoreData[] globalScores = new ScoreData[0];
	public string globalScoresRaw = string.Empty;
	
	private static Leaderboards instance;
	
	// The finished run CheckIfGlobalScore was given; SubmitGlobalScore sends it.
	private int yards;
	private string category = string.Empty;
	private bool loaded;
	
	public virtual IEnumerator LoadGlobalScores(string category)
	{
		WWW www = null;
		connection++;
		try
		{
			loaded = false;
			www = new WWW(Services.host + "leaderboards/scores" + Services.GetNoCache() + "&category=" + WWW.EscapeURL(category));
			yield return www;
			
			ScoreData[] scores = null;
			string raw;
			if (!string.IsNullOrEmpty(www.error))
			{
				raw = www.error;
				Debug.Log("Leaderboards: loading " + category + " failed: " + raw);
			}
			else
			{
				raw = www.text == null ? string.Empty : www.text.Trim();
				scores = Parse(raw);
				if (scores == null)
					Debug.Log("Leaderboards: unreadable " + category + " reply: " + raw);
			}
			
			loaded = scores != null;
			globalScores = scores != null ? scores : new ScoreData[0];
			globalScoresRaw = raw;
		}
		finally
		{
			if (www != null)
				www.Dispose();
			connection--;
		}
	}
	
	/// <summary>
	/// Shows PopupConnecting while the board loads, then opens PopupEnterName when the run makes
	/// the board, else PopupGameOver (a failed download included).
	/// </summary>
	public virtual IEnumerator CheckIfGlobalScore(int yards, string category)
	{
		this.yards = yards;
		this.category = category;
		
		Popups.Instance().Open("Popups/PopupConnecting");
		
		yield return LoadGlobalScores(category);
		
		Popups.Instance().Close(string.Empty);
		
		if (loaded && MakesTheBoard(yards))
			Popups.Instance().Open("Popups/PopupEnterName");
		else
			Popups.Instance().Open("Popups/PopupGameOver");
	}
	
	public virtual void SubmitGlobalScore(string initials)
	{
		StartCoroutine(SendGlobalScore(initials, yards, category));
	}
	
	public virtual void OnPopupClose(string popupName)
	{
		Popups.Instance().Close(popupName);
		Popups.Instance().Open("Popups/PopupGameOver");
	}
	
	private IEnumerator SendGlobalScore(string initials, int score, string category)
	{
		WWW www = null;
		connection++;
		try
		{
			www = new WWW(Services.host + "leaderboards/submit" + Services.GetNoCache() + "&category=" + WWW.EscapeURL(category) + "&name=" + WWW.EscapeURL(initials) + "&score=" + score);
			yield return www;
			
			if (!string.IsNullOrEmpty(www.error))
				Debug.Log("Leaderboards: submitting " + score + " to " + category + " failed: " + www.error);
			else if (www.text == null || www.text.Trim() != "ok")
				Debug.Log("Leaderboards: submitting " + score + " to " + category + " refused: " + www.text);
		}
		finally
		{
			if (www != null)
				www.Dispose();
			connection--;
		}
	}
	
	/// <summary>
	/// Fewer than 10 entries leave room for any score above 0; a full board needs more than its
	/// lowest entry.
	/// </summary>
	private bool MakesTheBoard(int yards)
	{
		if (yards <= 0)
			return false;
		if (globalScores.Length < boardSize)
			return true;
		int lowest = globalScores[0].score;
		for (int i = 1; i < globalScores.Length; i++)
			if (globalScores[i].score < lowest)
				lowest = globalScores[i].score;
		return yards > lowest;
	}
	
	/// <summary>
	/// "none" gives no scores; "player,score" lines give one entry each (split at the last comma);
	/// anything else gives null.
	/// </summary>
	private static ScoreData[] Parse(string text)
	{
		if (text == "none")
			return new ScoreData[0];
		if (text.Length == 0)
			return null;
		
		List<ScoreData> scores = new List<ScoreData>();
		foreach (string line in text.Split('\n'))
		{
			string entry = line.Trim();
			if (entry.Length == 0)
				continue;
			int comma = entry.LastIndexOf(',');
			int score;
			if (comma < 0 || !int.TryParse(entry.Substring(comma + 1), out score))
				return null;
			ScoreData scoreData = new ScoreData();
			scoreData.player = entry.Substring(0, comma);
			scoreData.score = score;
			scores.Add(scoreData);
		}
		return scores.ToArray();
	}
	
	public static Leaderboards Instance()
	{
		if (instance == null)
		{
			instance = (Leaderboards)new GameObject("Leaderboards").AddComponent(typeof(Leaderboards));
			DontDestroyOnLoad(instance);
		}
		
		return instance;
	}
}
