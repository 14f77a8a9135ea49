/*
 * Holds the built-in level definitions and the current selection behind a lazily created singleton
 * that survives scene loads. Awake fills levels and selects NewYork; callers read selected through
 * Instance().
 */
using UnityEngine;

[System.Serializable]
public class Levels : MonoBehaviour
	{
		public Level selected; 
		public Level[] levels = new Level[0];
		
		
		[System.NonSerialized] private static Levels instance;
	
	
		public virtual void Awake ()
			{
				// Levels are collected in a UnityScript array and converted to a Level[] with
				// ToBuiltin.
				var data = new UnityScript.Lang.Array ();
				
				Level level;
				
				level = new Level ("Field");
				// Channels are scaled from 0–255 to Unity's 0–1 range, e.g. 150/255 ≈ 0.588 for
				// blue.
				level.color = new Color (46.0f / 255.0f, 45.0f / 255.0f, 150.0f / 255.0f);
				level.weather = "Snow";
				level.enemyStationaryAlternates = new string[] {"Referee", "Bench"};
				level.enemyRunningAlternates = new string[] {"ChickenSuit"};
				level.enemyDivingAlternates = new string[] {"Cooler"};
				data.Push (level);
							
				level = new Level ("NewYork");
				level.enemyStationaryAlternates = new string[] {"Policeman", "Roadblock"};
				level.enemyRunningAlternates = new string[] {"ChickenSuit"};
				level.enemyDivingAlternates = new string[] {"Roadblock"};
				level.holes = false;
				level.props = new string[] {"g_tile1", "g_tile2", "g_tile3", "g_tile4", "g_tile5"};
				level.drawDistanceOffset = 15;
				level.jumbotronMode = "2d";
				data.Push (level);
				
				levels = (Level[]) data.ToBuiltin (typeof(Level));
				
				Select ("NewYork");
			}
		
		/// <summary>
		/// Picks the first level whose name matches exactly; an unknown name leaves selected null.
		/// </summary>
		public virtual void Select (string value)
			{
				for (var i = 0; i < levels.Length; i++)
					{
						var level = levels [i];
						
						if (level.name == value)
							{
								this.selected = level;
								return;
							}
					}
				
				this.selected = null;
			}
		
		public static Levels Instance ()
			{
				if (instance == null) {
					// AddComponent runs Awake at once, so the returned instance already has its
					// levels and selection.
					instance = (Levels) new GameObject ("Levels").AddComponent (typeof(Levels));
					DontDestroyOnLoad (instance);
				}
				
				return instance;
			}
	}
