using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pools of prefab copies, found by the path the prefab was loaded from. Lives and dies with the
/// Gameplay scene, so every Gameplay load builds its pools again; its transform holds the copies.
/// </summary>
[Serializable]
public class ObjectPools : MonoBehaviour
{
	private static ObjectPools instance;
	
	private Dictionary<string, ObjectPool> pools = new Dictionary<string, ObjectPool>();
	private List<Enemy> enemyList = new List<Enemy>();
	private List<Hole> holeList = new List<Hole>();
	
	// Rebuilt only when a pool is added, because Player reads them every frame.
	private Enemy[] enemies = new Enemy[0];
	private Hole[] holes = new Hole[0];
	
	// One shared copy per template, keyed by the template's place in its prefab (see GetSingleObject).
	private Dictionary<string, GameObject> singleObjects = new Dictionary<string, GameObject>();
	
	/// <summary>
	/// A null prefab (an alternate that does not exist) makes no pool.
	/// </summary>
	public virtual void InstantiatePool(string path, GameObject prefab, Type type, int count)
	{
		if (prefab == null)
			return;
		
		ObjectPool pool = new ObjectPool(prefab, type, count);
		pool.path = path;
		
		pools[path] = pool;
		
		bool enemiesAdded = false;
		bool holesAdded = false;
		for (int i = 0; i < pool.behaviours.Length; i++)
		{
			Behaviour behaviour = pool.behaviours[i];
			if (behaviour is Enemy)
			{
				enemyList.Add((Enemy)behaviour);
				enemiesAdded = true;
			}
			else if (behaviour is Hole)
			{
				holeList.Add((Hole)behaviour);
				holesAdded = true;
			}
		}
		
		if (enemiesAdded)
			enemies = enemyList.ToArray();
		if (holesAdded)
			holes = holeList.ToArray();
	}
	
	/// <summary>
	/// A free (disabled) pooled behaviour of that path, or null when the path has no pool or every
	/// copy is in use. The caller enables it; disabling it gives it back.
	/// </summary>
	public virtual Behaviour GetGameObjectByPath(string path)
	{
		ObjectPool pool;
		if (!pools.TryGetValue(path, out pool))
			return null;
		
		Behaviour[] behaviours = pool.behaviours;
		for (int i = 0; i < behaviours.Length; i++)
		{
			if (behaviours[i] && !behaviours[i].enabled)
				return behaviours[i];
		}
		
		return null;
	}
	
	public virtual Enemy[] GetEnemies()
	{
		return enemies;
	}
	
	public virtual Hole[] GetHoles()
	{
		return holes;
	}
	
	/// <summary>
	/// The callers pass a child of a fresh prefab copy (a sound object), so the same template comes
	/// as a different object each time: it is known by its names from the copy's root down, e.g.
	/// "Running(Clone)/Sounds/sfxDeath". The first call copies it under the pool root; later calls
	/// give back that copy.
	/// </summary>
	public virtual GameObject GetSingleObject(GameObject template)
	{
		string key = template.name;
		for (Transform t = template.transform.parent; t != null; t = t.parent)
			key = t.name + "/" + key;
		
		GameObject single;
		if (singleObjects.TryGetValue(key, out single) && single)
			return single;
		
		single = (GameObject)Instantiate(template);
		single.transform.parent = transform;
		singleObjects[key] = single;
		return single;
	}
	
	public static ObjectPools Instance()
	{
		if (instance == null)
			instance = new GameObject("ObjectPools").AddComponent(typeof(ObjectPools)) as ObjectPools;
		
		return instance;
	}
}
