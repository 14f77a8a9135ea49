/*
 * Loads the Database component on the same GameObject, takes its first level and passes it to
 * Assets.Load. GetPrefabByPath returns the prefab of the first asset whose path matches, or null.
 */
using UnityEngine;
using System;

[Serializable]
public class Preloader : MonoBehaviour
{					
	public Database database;
	public Assets assets;
	public DatabaseLevel level;
	

	public virtual void Load ()
	{
		database = (Database)gameObject.GetComponent(typeof(Database));
		assets = (Assets)gameObject.GetComponent(typeof(Assets));

		database.Load();
		
		level = database.levels[0];
		assets.Load(level);
	}

	public virtual GameObject GetPrefabByPath (string path)
	{
		for(var i = 0; i < assets.assets.Length; i++)
		{
			var asset = assets.assets[i];
			if(asset.path == path)
				return asset.prefab;
		}
		
		return null;
	}
}
