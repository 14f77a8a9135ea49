/*
 * Plain serializable settings record for one level: name, tint colour, weather, hole flag, enemy
 * alternate lists, props, draw distance offset and jumbotron mode, with defaults set in the
 * constructor.
 */
using UnityEngine;

[System.Serializable]
public class Level
	{
		public string name;
		
		public Color color;
		public string weather;
		
		public bool holes;
		
		public string[] enemyStationaryAlternates;
		public string[] enemyRunningAlternates;
		public string[] enemyDivingAlternates;
		
		public string[] props;
		
		public float drawDistanceOffset;
		public string jumbotronMode;
		
		public Level (string n)
			{
				name = string.Empty;
				
				color = new Color (0, 0, 0, 1);
				weather = string.Empty;
				
				holes = true;
				
				enemyStationaryAlternates = new string[0];
				enemyRunningAlternates = new string[0];
				enemyDivingAlternates = new string[0];
				
				props = new string[0];
				
				jumbotronMode = "3d";
				
				name = n;
			}
		
		public virtual string GetPrefSuffix ()
			{
				// The "Field" level maps to an empty suffix and every other level to its own name,
				// so "Arena" gives "Arena".
				var t = name;
				
				if (t == "Field") {
					t = string.Empty;
				}
				
				return t;
			}
	}
