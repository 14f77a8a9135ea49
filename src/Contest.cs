using UnityEngine;
using System.Collections;

/// <summary>
/// Client of the game server's contest. The current contest reply is "none" or "name,chances";
/// an entry is answered "ok" when recorded.
/// </summary>
[System.Serializable]
public class Contest : MonoBehaviour
{
	// Identifies this install to the contest; made once and kept in PlayerPrefs.
	public string key = string.Empty;
	// How many chances to win a run can earn (Gameplay: 3 from 100 yards, 2 from 300, 1 from 600).
	public int chances;
	public string currentContest = string.Empty;
	
	private static Contest instance;
	
	public virtual void Awake()
	{
		key = PlayerPrefs.GetString("ContestKey");
		if (string.IsNullOrEmpty(key))
		{
			key = System.Guid.NewGuid().ToString();
			PlayerPrefs.SetString("ContestKey", key);
		}
	}
	
	/// <summary>
	/// No contest until the server names one, so offline or a failed request leaves chances 0 and
	/// currentContest empty.
	/// </summary>
	public virtual IEnumerator LoadCurrentContest()
	{
		chances = 0;
		currentContest = string.Empty;
		
		WWW www = null;
		try
		{
			www = new WWW(Services.host + "contest/current" + Services.GetNoCache());
			yield return www;
			
			if (!string.IsNullOrEmpty(www.error))
			{
				Debug.Log("Contest: loading the current contest failed: " + www.error);
				yield break;
			}
			
			string text = www.text == null ? string.Empty : www.text.Trim();
			if (text == "none")
				yield break;
			
			int comma = text.LastIndexOf(',');
			int value;
			if (comma <= 0 || !int.TryParse(text.Substring(comma + 1), out value))
			{
				Debug.Log("Contest: unreadable reply: " + text);
				yield break;
			}
			
			currentContest = text.Substring(0, comma);
			chances = value < 0 ? 0 : value;
		}
		finally
		{
			if (www != null)
				www.Dispose();
		}
	}
	
	public virtual bool Live()
	{
		return currentContest.Length != 0;
	}
	
	public virtual void Enter(int chancesToWin, int yards)
	{
		if (!Live())
		{
			Debug.Log("Contest: no contest to enter");
			return;
		}
		
		StartCoroutine(SendEntry(currentContest, chancesToWin, yards));
	}
	
	private IEnumerator SendEntry(string contest, int chancesToWin, int yards)
	{
		WWW www = null;
		try
		{
			www = new WWW(Services.host + "contest/enter" + Services.GetNoCache() + "&contest=" + WWW.EscapeURL(contest) + "&key=" + WWW.EscapeURL(key) + "&chances=" + chancesToWin + "&yards=" + yards);
			yield return www;
			
			if (!string.IsNullOrEmpty(www.error))
				Debug.Log("Contest: entering " + contest + " failed: " + www.error);
			else if (www.text == null || www.text.Trim() != "ok")
				Debug.Log("Contest: entry to " + contest + " refused: " + www.text);
		}
		finally
		{
			if (www != null)
				www.Dispose();
		}
	}
	
	public static Contest Instance()
	{
		if (instance == null)
		{
			instance = (Contest)new GameObject("Contest").AddComponent(typeof(Contest));
			DontDestroyOnLoad(instance);
		}
		
		return instance;
	}
}
