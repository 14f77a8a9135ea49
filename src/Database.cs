/*
 * Builds the tile and level tables from two XML text resources: Load runs LoadTiles and then
 * LoadLevels, and each one appends parsed entries to the public tiles and levels arrays. Tiles
 * carry layouts of enemies, powerups and holes. Holes are worked out from rows of comma-separated
 * cells. Levels list tile ids with a boss value. LoadTiles reads the level selected in Levels for
 * enemy alternates and for the holes switch, so that selection must be set before Load runs.
 */
using UnityEngine;
using System;

[Serializable]
public class Database : MonoBehaviour
{
	public DatabaseTile[] tiles;
	public DatabaseLevel[] levels;

	/// <summary>
	/// Both tables start empty so that the first push in each loader has an array to convert.
	/// </summary>
	public Database ()
	{
		tiles = new DatabaseTile[0];
		levels = new DatabaseLevel[0];
	}

	/// <summary>
	/// Neither loader clears its array, so a second call appends a second copy of every entry.
	/// </summary>
	public virtual void Load ()
	{
		LoadTiles();
		LoadLevels();
	}

	void LoadTiles ()
	{
		var text = ((TextAsset)Resources.Load("XML/tiles", typeof(TextAsset))).text;
		var parser = new XMLParser();
		var node = parser.Parse(text);
		
		var i = 0;
		var j = 0;
		var k = 0;
		
		UnityScript.Lang.Array list = null;
		DatabaseTileLayoutHole hole = null;
		
		var tileNodes = node.GetNodeList("doc>0>tiles>0>tile"); 
		for (i = 0; i < tileNodes.length; i++)
		{
			var tileNode = tileNodes[i] as XMLNode;
			var tile = new DatabaseTile();
			tile.type = tileNode.GetValue("@type");
			tile.id = UnityScript.Lang.UnityBuiltins.parseInt(tileNode.GetValue("@id"));

			var layoutNodes = tileNode.GetNodeList("layouts>0>layout"); if (layoutNodes != null)
			{
				for (j = 0; j < layoutNodes.length; j++)
				{				
					var layoutNode = layoutNodes[j] as XMLNode;
					var layout = new DatabaseTileLayout();					
					
					var enemyNodes = layoutNode.GetNodeList("enemies>0>enemy"); if (enemyNodes != null)
					{
						for (k = 0; k < enemyNodes.length; k++)
						{
							var enemyNode = enemyNodes[k] as XMLNode;
							var enemy = new DatabaseTileLayoutEnemy();
							enemy.name = enemyNode.GetValue("@name");
							enemy.position = new Vector3(UnityScript.Lang.UnityBuiltins.parseFloat(enemyNode.GetValue("@x")), 0, UnityScript.Lang.UnityBuiltins.parseFloat(enemyNode.GetValue("@z")));
							
							// The alternates come from the selected level, not from the XML. Any
							// name other than these three leaves alternates as the new enemy
							// object holds them.
							switch(enemy.name)
							{
								case("Stationary"): enemy.alternates = Levels.Instance().selected.enemyStationaryAlternates; break;
								case("Running"): enemy.alternates = Levels.Instance().selected.enemyRunningAlternates; break;
								case("Diving"): enemy.alternates = Levels.Instance().selected.enemyDivingAlternates; break;
							}
							
							// Each push rebuilds the typed array from a UnityScript Array, so a
							// layout with n enemies is copied n times while loading.
							list = layout.enemies;
							list.Push(enemy);							
							layout.enemies = (DatabaseTileLayoutEnemy[])list.ToBuiltin(typeof(DatabaseTileLayoutEnemy));
						}
					}
					
					var powerupNodes = layoutNode.GetNodeList("powerups>0>powerup");					
					if(powerupNodes != null)
					{
						for (k = 0; k < powerupNodes.length; k++)
						{
							var powerupNode = powerupNodes[k] as XMLNode;
							var powerup = new DatabaseTileLayoutPowerup();
							powerup.name = powerupNode.GetValue("@name");
							powerup.position = new Vector3(UnityScript.Lang.UnityBuiltins.parseFloat(powerupNode.GetValue("@x")), 0, UnityScript.Lang.UnityBuiltins.parseFloat(powerupNode.GetValue("@z")));
							
							list = layout.powerups;
							list.Push(powerup);							
							layout.powerups = (DatabaseTileLayoutPowerup[])list.ToBuiltin(typeof(DatabaseTileLayoutPowerup));
						}
					}
										
					var holeNodes = layoutNode.GetNodeList("holes>0>row"); 
					// Rows are grouped into sections of eight. Row k goes to section k / 8, with
					// row k % 8 inside it. For example, k = 9 is section 1, row 1.
					var rowsMax = 8;
										
					if(holeNodes != null)
					{
						var section = 0;
						var rowCount = 0;
						
						for (k = 0; k < holeNodes.length; k++)
						{
							var holeNode = holeNodes[k] as XMLNode;
							var row = holeNode.GetValue("_text").Split(","[0]);

							
							for(var r = 0; r < row.Length; r++)
							{
								if(row[r] != "1") continue;
								
								hole = new DatabaseTileLayoutHole();
								hole.section = section;
								hole.row = k - (rowsMax * hole.section);
								// Columns are stored one-based. This leaves column 0 and column
								// row.Length + 1 for the edge pieces added below.
								hole.column = r + 1;
								
								// Type comes from the neighbouring cells: a hole followed by a
								// hole is left, one preceded by a hole is right, one with both is
								// center, and an isolated one is standard. For the row 0,1,1,0, r
								// = 1 becomes left at column 2 and r = 2 becomes right at column
								// 3.
								if(r < row.Length - 1 && row[r+1] == "1") hole.type = "left";
								if(r > 0 && row[r-1] == "1") if(hole.type.Length != 0) hole.type = "center"; else hole.type = "right";
								if(hole.type.Length == 0) hole.type = "standard";		
								// A hole on the first or last cell counts as joined to the edge
								// piece beyond it. An isolated hole there becomes right or left;
								// any other becomes center.
								if(r == 0) if(hole.type == "standard") hole.type = "right"; else hole.type = "center";
								if(r == row.Length - 1) if(hole.type == "standard") hole.type = "left"; else hole.type = "center";
								
								list = layout.holes;
								list.Push(hole);							
								layout.holes = (DatabaseTileLayoutHole[])list.ToBuiltin(typeof(DatabaseTileLayoutHole));
								
								// Cleared so that only an edge cell adds a second hole: column 0
								// typed left when r is 0, or column row.Length + 1 typed right on
								// the last cell. In a one-cell row the second of these replaces
								// the first.
								hole = null;
								if(r == 0)
								{
									hole = new DatabaseTileLayoutHole();
									hole.column = r + 1 - 1;
									hole.type = "left";
								}
								if(r == row.Length - 1)
								{
									hole = new DatabaseTileLayoutHole();
									hole.column = r + 1 + 1;
									hole.type = "right";
								}
								
								if(hole != null)
								{
									hole.section = section;
									hole.row = k - (rowsMax * hole.section);
									list = layout.holes;
									list.Push(hole);							
									layout.holes = (DatabaseTileLayoutHole[])list.ToBuiltin(typeof(DatabaseTileLayoutHole));
								}
							}
							
							rowCount++;
							if(rowCount >= rowsMax)
							{
								section++;
								rowCount = 0;
							}
						}
					}
					
					// When the selected level turns holes off, a layout with holes is dropped
					// before it is counted. The difficulty counts then match only the layouts that
					// were kept.
					if(!Levels.Instance().selected.holes)
						if(layout.holes.Length != 0)
							continue;
					
					// Scroller reads these counts as consecutive index ranges, so a tile's layouts
					// must appear grouped as easy, medium, hard, then expert. A layout with any
					// other difficulty is added but not counted.
					var difficulty = layoutNode.GetValue("@difficulty");
					switch(difficulty)
					{
						case("easy"): tile.easyLayoutCount++; break;
						case("medium"): tile.mediumLayoutCount++; break;
						case("hard"): tile.hardLayoutCount++; break;
						case("expert"): tile.expertLayoutCount++; break;
					}
					
					list = tile.layouts;
					list.Push(layout);
					tile.layouts = (DatabaseTileLayout[])list.ToBuiltin(typeof(DatabaseTileLayout));
				}
			}
			
			list = tiles;
			list.Push(tile);
			tiles = (DatabaseTile[])list.ToBuiltin(typeof(DatabaseTile));
		}
	}

	/// <summary>
	/// Each level keeps its tiles in file order. Preloader uses only the first level.
	/// </summary>
	void LoadLevels ()
	{
		var text = ((TextAsset)Resources.Load("XML/levels", typeof(TextAsset))).text;
		var parser = new XMLParser();
		var node = parser.Parse(text);
		
		var i = 0;
		var j = 0;
		UnityScript.Lang.Array list = null;
						
		var levelNodes = node.GetNodeList("doc>0>levels>0>level");
		for (i = 0; i < levelNodes.length; i++)
		{
			var levelNode = levelNodes[i] as XMLNode;
			var level = new DatabaseLevel();
			level.name = levelNode.GetValue("@name");
			level.type = levelNode.GetValue("@type");

			var tileNodes = levelNode.GetNodeList("tiles>0>tile");
			for (j = 0; j < tileNodes.length; j++)
			{
				var tileNode = tileNodes[j] as XMLNode;
				var tile = new DatabaseLevelTile();
				tile.id = UnityScript.Lang.UnityBuiltins.parseInt(tileNode.GetValue("@id"));
				tile.boss = UnityScript.Lang.UnityBuiltins.parseInt(tileNode.GetValue("@boss"));
				
				list = level.tiles;
				list.Push(tile);
				level.tiles = (DatabaseLevelTile[])list.ToBuiltin(typeof(DatabaseLevelTile));
			}
			
			list = levels;
			list.Push(level);
			levels = (DatabaseLevel[])list.ToBuiltin(typeof(DatabaseLevel));
		}
	}
}
