/*
 * Plain serializable records describing tiles, their enemy, powerup and hole layouts, and levels
 * as ordered lists of tile ids.
 */
using System;
using UnityEngine;
[Serializable]
public class DatabaseTile
{
    public string type = string.Empty;
    public int id;
    /// <summary>
    /// Assets.Load preloads the enemies of every layout here, not only the one picked.
    /// </summary>
    public DatabaseTileLayout[] layouts = new DatabaseTileLayout[]{};
    /// <summary>
    /// Layouts per difficulty, counted as Database loads them; Scroller draws a layout index from
    /// these ranges.
    /// </summary>
    public int easyLayoutCount;
    public int mediumLayoutCount;
    public int hardLayoutCount;
    public int expertLayoutCount;
}
[Serializable]
public class DatabaseTileLayout
{
    public DatabaseTileLayoutEnemy[] enemies = new DatabaseTileLayoutEnemy[]{};
    public DatabaseTileLayoutPowerup[] powerups = new DatabaseTileLayoutPowerup[]{};
    public DatabaseTileLayoutHole[] holes = new DatabaseTileLayoutHole[]{};
}
[Serializable]
public class DatabaseTileLayoutEnemy
{
    public string name = string.Empty;
    public Vector3 position;
    /// <summary>
    /// Suffixes appended directly to name to form alternate enemy resource paths in Assets.Load.
    /// </summary>
    public string[] alternates = new string[]{};
    public DatabaseTileLayoutEnemy()
    {
        position = new Vector3(0, 0, 0);
    }
}
[Serializable]
public class DatabaseTileLayoutPowerup
{
    /// <summary>
    /// Unlike the other records' strings, name has no initializer and stays null until set.
    /// </summary>
    public string name;
    public Vector3 position;
    public DatabaseTileLayoutPowerup()
    {
        position = new Vector3(0, 0, 0);
    }
}
[Serializable]
public class DatabaseTileLayoutHole
{
    public int section;
    public int row;
    public int column;
    public string type = string.Empty;
}
[Serializable]
public class DatabaseLevel
{
    public string name = string.Empty;
    public string type = string.Empty;
    public DatabaseLevelTile[] tiles = new DatabaseLevelTile[]{};
}
[Serializable]
public class DatabaseLevelTile
{
    /// <summary>
    /// Matched against DatabaseTile.id to find a tile's layouts; Assets.Load also builds the tile
    /// prefab path from it.
    /// </summary>
    public int id;
    public int boss;
}
