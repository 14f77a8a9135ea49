/*
 * Gathers the prefabs a level needs from Resources into the assets array, keyed by resource path,
 * and pre-creates object pools for most of them. Load works in a fixed order: the player character
 * named in PlayerPrefs, the preload powerups, the gift card, holes when the selected level has
 * them, that level's props, and then each level tile plus the enemies named in the matching
 * database tile's layouts. Each candidate path is checked with IsAssetLoaded, so a path already in
 * the array is neither loaded nor pooled again. The character name read here is kept for
 * GetPlayers, and the Database component is looked up lazily on the same GameObject.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
/// <summary>
/// Pairs a Resources path with the prefab loaded from it; the path is also the first argument
/// passed to ObjectPools.InstantiatePool.
/// </summary>
[Serializable]
public class Asset
{
    public string path = string.Empty;
    public GameObject prefab;
}
[Serializable]
public class Assets : MonoBehaviour
{
    /// <summary>
    /// Grows by one entry per new path; because it is public and serialized, entries set in the
    /// Inspector also count as already loaded.
    /// </summary>
    public Asset[] assets = new Asset[]{};
    private Database database;
    /// <summary>
    /// Holds exactly one name, rewritten on every Load call.
    /// </summary>
    private string[] players;
    public virtual void Load(DatabaseLevel level)
    {
        // Fetched only on the first call; the tile loop below reads database.tiles.
        if (! database)
        {
            database = (gameObject.GetComponent(typeof(Database)) as Database);
        }
        players = new string[]{PlayerPrefs.GetString("Player")};
        int i = default(int);
        Asset asset = null;
        List<Asset> tmpAssets = null;
        int poolCount = default(int);
        for (i = 0; i < players.Length; i++)
        {
            asset = new Asset()
            {
                path = ("Player/Characters/" + players[i])
            };
            // The character prefab is only registered, not pooled, unlike the categories after it.
            if (! IsAssetLoaded(asset.path))
            {
                asset.prefab = (Resources.Load(asset.path, typeof(GameObject)) as GameObject);
                // Appending goes through a temporary list, so each addition copies the whole
                // array; the same pattern repeats for every category.
                tmpAssets = new List<Asset>(assets);
                tmpAssets.Add(asset);
                assets = tmpAssets.ToArray();
            }
        }
        String[] powerups = Powerups.GetPreloadList();
        for (i = 0; i < powerups.Length; i++)
        {
            asset = new Asset()
            {
                path = ("Powerups/" + powerups[i])
            };
            if (! IsAssetLoaded(asset.path))
            {
                asset.prefab = (Resources.Load(asset.path, typeof(GameObject)) as GameObject);
                tmpAssets = new List<Asset>(assets);
                tmpAssets.Add(asset);
                assets = tmpAssets.ToArray();
                // Coins get 180 pooled copies, every other preload powerup 6.
                poolCount = 6;
                if (powerups[i] == "Coin")
                {
                    poolCount = 180;
                }
                ObjectPools.Instance().InstantiatePool(asset.path, asset.prefab, typeof(Powerup), poolCount);
            }
        }
        // The gift card is loaded outside the preload list, with a pool of exactly one.
        asset = new Asset()
        {
            path = "Powerups/GiftCard"
        };
        if (! IsAssetLoaded(asset.path))
        {
            asset.prefab = (Resources.Load(asset.path, typeof(GameObject)) as GameObject);
            tmpAssets = new List<Asset>(assets);
            tmpAssets.Add(asset);
            assets = tmpAssets.ToArray();
            ObjectPools.Instance().InstantiatePool(asset.path, asset.prefab, typeof(Powerup), 1);
        }
        // Holes get four fixed variants with 50 pooled copies each, and only when the selected
        // level enables them; NewYork turns them off in Levels.Awake.
        if (Levels.Instance().selected.holes)
        {
            String[] holes = new string[]{"Hole_standard", "Hole_left", "Hole_center", "Hole_right"};
            for (i = 0; i < holes.Length; i++)
            {
                asset = new Asset()
                {
                    path = ("Holes/" + holes[i])
                };
                if (! IsAssetLoaded(asset.path))
                {
                    asset.prefab = (Resources.Load(asset.path, typeof(GameObject)) as GameObject);
                    tmpAssets = new List<Asset>(assets);
                    tmpAssets.Add(asset);
                    assets = tmpAssets.ToArray();
                    ObjectPools.Instance().InstantiatePool(asset.path, asset.prefab, typeof(Hole), 50);
                }
            }
        }
        // Props live under the selected level's folder, e.g. Levels/NewYork/Props/g_tile1, and get
        // 15 copies each.
        if (Levels.Instance().selected.props.Length != 0)
        {
            for (i = 0; i < Levels.Instance().selected.props.Length; i++)
            {
                asset = new Asset()
                {
                    path = "Levels/" + Levels.Instance().selected.name + "/Props/" + Levels.Instance().selected.props[i]
                };
                if (! IsAssetLoaded(asset.path))
                {
                    asset.prefab = (Resources.Load(asset.path, typeof(GameObject)) as GameObject);
                    tmpAssets = new List<Asset>(assets);
                    tmpAssets.Add(asset);
                    assets = tmpAssets.ToArray();
                    ObjectPools.Instance().InstantiatePool(asset.path, asset.prefab, typeof(Prop), 15);
                }
            }
        }
        // Tile folders come from the selected level while the ids come from the level argument;
        // tile id 3 in NewYork resolves to Levels/NewYork/Tile_3 with a pool of 2.
        for (i = 0; i < level.tiles.Length; i++)
        {
            asset = new Asset()
            {
                path = "Levels/" + Levels.Instance().selected.name + "/Tile_" + level.tiles[i].id
            };
            if (! IsAssetLoaded(asset.path))
            {
                asset.prefab = (Resources.Load(asset.path, typeof(GameObject)) as GameObject);
                tmpAssets = new List<Asset>(assets);
                tmpAssets.Add(asset);
                assets = tmpAssets.ToArray();
                ObjectPools.Instance().InstantiatePool(asset.path, asset.prefab, typeof(Tile), 2);
            }
            // Stops at the first database tile with the same id; an id with no database entry
            // loads no enemies. The scan runs even when the tile prefab was already registered.
            for (int j = 0; j < database.tiles.Length; j++)
            {
                DatabaseTile tile = database.tiles[j];
                if (tile.id == level.tiles[i].id)
                {
                    for (int k = 0; k < tile.layouts.Length; k++)
                    {
                        DatabaseTileLayout layout = tile.layouts[k];
                        int i2 = default(int);
                        for (i2 = 0; i2 < layout.enemies.Length; i2++)
                        {
                            DatabaseTileLayoutEnemy enemy = layout.enemies[i2];
                            asset = new Asset()
                            {
                                path = ("Enemies/" + enemy.name)
                            };
                            // Alternates are visited only when their base enemy is first
                            // registered.
                            if (! IsAssetLoaded(asset.path))
                            {
                                asset.prefab = (Resources.Load(asset.path, typeof(GameObject)) as GameObject);
                                tmpAssets = new List<Asset>(assets);
                                tmpAssets.Add(asset);
                                assets = tmpAssets.ToArray();
                                // Pool sizes are doubled after the switch: Diving 16, Stationary
                                // 22, Running 30.
                                switch (enemy.name)
                                {
                                case "Diving":
                                    poolCount = 8;
                                    break;
                                case "Stationary":
                                    poolCount = 11;
                                    break;
                                case "Running":
                                    poolCount = 15;
                                    break;
                                }
                                poolCount *= 2;
                                ObjectPools.Instance().InstantiatePool(asset.path, asset.prefab, typeof(Enemy), poolCount);
                                for (int i3 = 0; i3 < enemy.alternates.Length; i3++)
                                {
                                    // The suffix is appended to the enemy name with no separator,
                                    // e.g. Stationary plus Bench gives Enemies/StationaryBench,
                                    // pooled once.
                                    asset = new Asset()
                                    {
                                        path = "Enemies/" + enemy.name + enemy.alternates[i3]
                                    };
                                    if (! IsAssetLoaded(asset.path))
                                    {
                                        asset.prefab = (Resources.Load(asset.path, typeof(GameObject)) as GameObject);
                                        tmpAssets = new List<Asset>(assets);
                                        tmpAssets.Add(asset);
                                        assets = tmpAssets.ToArray();
                                        ObjectPools.Instance().InstantiatePool(asset.path, asset.prefab, typeof(Enemy), 1);
                                    }
                                }
                            }
                        }
                    }
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Linear, case-sensitive comparison against every recorded path.
    /// </summary>
    private bool IsAssetLoaded(string path)
    {
        for (int i = 0; i < assets.Length; i++)
        {
            if (path == assets[i].path)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Returns the array from the latest Load, or null before the first call.
    /// </summary>
    public virtual string[] GetPlayers()
    {
        return players;
    }
}
