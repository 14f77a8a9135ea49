using System;
using UnityEngine;
/// <summary>
/// Creates count disabled copies of a prefab under the ObjectPools object and keeps the component
/// of the given type from each copy.
/// </summary>
[Serializable]
public class ObjectPool
{
	public string path = string.Empty;
	public Behaviour[] behaviours;
 
	public ObjectPool(GameObject prefab, Type type, int count)
	{
		behaviours = new Behaviour[count];
		for(int i = 0; i < count; ++i)
		{
			var go = (GameObject)GameObject.Instantiate(prefab);
			go.transform.parent = ObjectPools.Instance().transform;
				
			var behaviour = go.GetComponent(type) as Behaviour;
			behaviours[i] = behaviour;
			// Disabled so that a pooled copy stays inactive after it is made.
			behaviour.enabled = false;
		}
	}
}
