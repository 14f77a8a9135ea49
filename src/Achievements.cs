using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Reads XML/achievements once and earns achievements as the Check methods report progress. An
/// earned achievement is stored under "Achievement" + type + goal (the goal as written in the
/// XML, the key Trophies reads), pays its reward into Coins and waits in the queue for
/// PopupAchievementEarned.
/// </summary>
[Serializable]
public class Achievements : MonoBehaviour
{
	[NonSerialized] private static Achievements instance;
	
	// Achievements not yet earned, grouped by type in file order; an earned one leaves its list,
	// so the checks made every frame only look at what is still to earn.
	private Dictionary<string, List<Achievement>> unearned = new Dictionary<string, List<Achievement>>();
	private Dictionary<Achievement, string> keys = new Dictionary<Achievement, string>();
	private Queue<Achievement> queue = new Queue<Achievement>();
	
	public virtual void Awake()
	{
		var asset = (TextAsset)Resources.Load("XML/achievements", typeof(TextAsset));
		if (asset == null)
			return;
		
		var doc = new XMLParser().Parse(asset.text);
		var nodes = doc.GetNodeList("doc>0>achievements>0>achievement");
		if (nodes == null)
			return;
		
		for (var i = 0; i < nodes.length; i++)
		{
			var node = nodes[i] as XMLNode;
			
			var achievement = new Achievement();
			achievement.type = node.GetValue("@type") ?? string.Empty;
			var goalText = node.GetValue("@goal") ?? string.Empty;
			float.TryParse(goalText, NumberStyles.Float, CultureInfo.InvariantCulture, out achievement.goal);
			achievement.reward = UnityScript.Lang.UnityBuiltins.parseInt(node.GetValue("@reward"));
			achievement.label1 = node.GetValue("@label1") ?? string.Empty;
			achievement.label2 = node.GetValue("@label2") ?? string.Empty;
			achievement.description = node.GetValue("@description") ?? string.Empty;
			achievement.image = node.GetValue("@image") ?? string.Empty;
			
			var key = "Achievement" + achievement.type + goalText;
			if (PlayerPrefs.GetInt(key) != 0)
				continue;
			
			List<Achievement> list;
			if (!unearned.TryGetValue(achievement.type, out list))
			{
				list = new List<Achievement>();
				unearned[achievement.type] = list;
			}
			list.Add(achievement);
			keys[achievement] = key;
		}
	}
	
	public virtual void CheckYardsInOneRun(int value)
	{
		Check("YardsInOneRun", value);
	}
	
	public virtual void CheckYardsTotal(int value)
	{
		Check("YardsTotal", value);
	}
	
	public virtual void CheckEnemiesJumpedTotal(int value)
	{
		Check("EnemiesJumpedTotal", value);
	}
	
	public virtual void CheckHolesJumpedTotal(int value)
	{
		Check("HolesJumpedTotal", value);
	}
	
	public virtual void CheckEnemiesKilledTotal(int value)
	{
		Check("EnemiesKilledTotal", value);
	}
	
	public virtual void CheckCoinsSpent(int value)
	{
		Check("CoinsSpent", value);
	}
	
	// Sharing counts as reaching goal 1.
	public virtual void CheckFacebook()
	{
		Check("Facebook", 1);
	}
	
	public virtual void CheckTwitter()
	{
		Check("Twitter", 1);
	}
	
	public virtual int GetAmountInQueue()
	{
		return queue.Count;
	}
	
	/// <summary>
	/// Removes and returns the oldest earned achievement; null when the queue is empty.
	/// </summary>
	public virtual Achievement GetFirstInQueue()
	{
		if (queue.Count == 0)
			return null;
		
		return queue.Dequeue();
	}
	
	/// <summary>
	/// Earns, in file order, every achievement of the type whose goal the value reaches.
	/// </summary>
	private void Check(string type, int value)
	{
		List<Achievement> list;
		if (!unearned.TryGetValue(type, out list) || list.Count == 0)
			return;
		
		for (var i = 0; i < list.Count; i++)
		{
			var achievement = list[i];
			if (value < achievement.goal)
				continue;
			
			PlayerPrefs.SetInt(keys[achievement], 1);
			
			// Coins are capped at 99999999 like every other coin total.
			long coins = (long)PlayerPrefs.GetInt("Coins") + achievement.reward;
			if (coins > 99999999)
				coins = 99999999;
			PlayerPrefs.SetInt("Coins", (int)coins);
			
			queue.Enqueue(achievement);
			keys.Remove(achievement);
			list.RemoveAt(i);
			i--;
		}
	}
	
	public static Achievements Instance()
	{
		if (instance == null)
		{
			instance = new GameObject("Achievements").AddComponent(typeof(Achievements)) as Achievements;
			DontDestroyOnLoad(instance);
		}
		
		return instance;
	}
}
