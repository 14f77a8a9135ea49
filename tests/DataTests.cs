/*
 * Checks that Database reads tiles, layouts, enemies, powerups, holes and levels from XML, and
 * that Text.AddLineBreaks wraps descriptions. Load writes both files to a fresh folder, points the
 * host at it, selects the level, loads the Database and then deletes the folder, so everything
 * must be read inside Database.Load.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class DataTests
{
	/// <summary>
	/// Each hole row lists three lanes, 1 marking a hole; the &amp;amp; entity checks that
	/// attribute text comes back unescaped.
	/// </summary>
	private const string TilesXml = @"<?xml version=""1.0"" encoding=""utf-8""?>
<!-- a tile with a plain layout and one with holes, and a tile with no layouts -->
<doc>
	<tiles>
		<tile id=""7"" type=""grass &amp; mud"">
			<layouts>
				<layout difficulty=""easy"">
					<enemies>
						<enemy name=""Stationary"" x=""-1"" z=""12.5""/>
						<enemy name=""Diving"" x=""1"" z=""30""/>
					</enemies>
					<powerups>
						<powerup name=""Coin"" x=""0"" z=""4""/>
					</powerups>
				</layout>
				<layout difficulty=""hard"">
					<holes>
						<row>0,1,0</row>
						<row>1,1,0</row>
						<row>0,1,1</row>
						<row>1,1,1</row>
						<row>0,0,1</row>
						<row>0,0,0</row>
						<row>0,0,0</row>
						<row>0,0,0</row>
						<row>1,0,0</row>
					</holes>
				</layout>
			</layouts>
		</tile>
		<tile id=""8""/>
	</tiles>
</doc>";

	/// <summary>
	/// Field uses tiles 7 and 8, with only the second flagged as a boss tile; no other level is
	/// defined here.
	/// </summary>
	private const string LevelsXml = @"<doc><levels><level name=""Field"" type=""stadium""><tiles><tile id=""7"" boss=""0""/><tile id=""8"" boss=""1""/></tiles></level></levels></doc>";

	/// <summary>Boots the game, points Resources at a folder holding the test's XML, selects the level and loads a Database.</summary>
	private static Database Load(string level)
	{
		var folder = Path.Combine(Path.GetTempPath(), "data-" + System.Guid.NewGuid());
		Directory.CreateDirectory(Path.Combine(folder, "XML"));
		File.WriteAllText(Path.Combine(folder, "XML", "tiles.xml"), TilesXml);
		File.WriteAllText(Path.Combine(folder, "XML", "levels.xml"), LevelsXml);
		Host.ResourcesFolder = folder;
		Levels.Instance().Select(level);
		var database = new GameObject("Database").AddComponent<Database>();
		database.Load();
		Directory.Delete(folder, true);
		return database;
	}

	[Fact]
	public void DatabaseReadsTilesLayoutsHolesAndLevels()
	{
		using var play = new Play();
		var db = Load("Field");

		Assert.Equal(new[] { 7, 8 }, db.tiles.Select(t => t.id));
		var tile = db.tiles[0];
		Assert.Equal("grass & mud", tile.type);
		Assert.Equal((1, 0, 1, 0), (tile.easyLayoutCount, tile.mediumLayoutCount, tile.hardLayoutCount, tile.expertLayoutCount));
		Assert.Empty(db.tiles[1].layouts);	// no <layouts>: the missing key reads as null

		var plain = tile.layouts[0];
		// Neither alternate list appears in the XML, so Database itself supplies these names for
		// the Field level.
		Assert.Equal(new[] { "Stationary -1 12.5 Referee,Bench", "Diving 1 30 Cooler" },
			plain.enemies.Select(e => e.name + " " + e.position.x + " " + e.position.z + " " + string.Join(",", e.alternates)));
		Assert.Equal("Coin", plain.powerups.Single().name);
		Assert.Equal(4f, plain.powerups[0].position.z);
		// Next come the hard layout's holes: its first row 0,1,0 gives a single standard piece at
		// column 2, rows with several holes give left and right edge pieces around any center
		// pieces, the all-zero rows give nothing, and the ninth row 1,0,0 comes out as section 1,
		// row 0.
		Assert.Empty(plain.holes);	// no <holes>: no holes

		// section:row:column:type, columns 1-based with the edge pieces at 0 and 4
		Assert.Equal(new[]
		{
			"0:0:2:standard",
			"0:1:1:center", "0:1:0:left", "0:1:2:right",
			"0:2:2:left", "0:2:3:center", "0:2:4:right",
			"0:3:1:center", "0:3:0:left", "0:3:2:center", "0:3:3:center", "0:3:4:right",
			"0:4:3:left", "0:4:4:right",
			"1:0:1:right", "1:0:0:left",
		}, tile.layouts[1].holes.Select(h => h.section + ":" + h.row + ":" + h.column + ":" + h.type));

		var level = db.levels.Single();
		Assert.Equal(("Field", "stadium"), (level.name, level.type));
		Assert.Equal(new[] { "7/0", "8/1" }, level.tiles.Select(t => t.id + "/" + t.boss));
	}

	[Fact]
	public void ALevelWithoutHolesDropsTheLayoutsWithHoles()
	{
		using var play = new Play();
		// NewYork is not in LevelsXml, yet its tiles still load; the hard layout is dropped, and
		// the second enemy's alternate is Roadblock rather than Field's Cooler, so alternates
		// depend on the selected level.
		var tile = Load("NewYork").tiles[0];
		Assert.Single(tile.layouts);
		Assert.Equal((1, 0), (tile.easyLayoutCount, tile.hardLayoutCount));
		Assert.Equal("Roadblock", tile.layouts[0].enemies[1].alternates.Single());
	}

	[Fact]
	public void AddLineBreaksWrapsALongDescriptionUnderABoldTitle()
	{
		// The part before the first <br> becomes a bold title followed by a blank line, the rest
		// wraps into lines of 1 to 20 characters broken only between words, and any later <br>
		// gives a single line break.
		string text = Text.AddLineBreaks("Speed Demon<br>Run a thousand yards in one single run without stopping once.", 20);
		Assert.StartsWith("<b>Speed Demon</b>\n\n", text);
		var lines = text.Substring("<b>Speed Demon</b>\n\n".Length).Split('\n');
		Assert.All(lines, l => Assert.InRange(l.Length, 1, 20));
		Assert.True(lines.Length > 2);
		Assert.Equal("Run a thousand yards in one single run without stopping once.", string.Join(" ", lines));
		Assert.Equal("<b>Team Player</b>\n\nShare a run.\nEarn 50 coins.", Text.AddLineBreaks("Team Player<br>Share a run.<br>Earn 50 coins.", 42));
	}
}
