/*
 * Shows and hides every renderer under a pooled prop as it is enabled and disabled. It also turns
 * itself off once its parent moves along z from where it stood at enabling, as happens when
 * Scroller's Reset shifts the chunks back.
 */
using UnityEngine;
using System;

[Serializable]
public class Prop : MonoBehaviour
{
	private Renderer[] renderers;
	private bool loaded;
	private int z;
	
	public Prop()
	{
		renderers = new Renderer[0];
	}
	
	public virtual void Awake ()
	{
		var array = (UnityScript.Lang.Array)gameObject.GetComponentsInChildren(typeof(Renderer));
		renderers = ((Renderer[])array.ToBuiltin(typeof(Renderer)));
	}
	
	public virtual void Update ()
	{
		if(z != transform.parent.position.z)
			enabled = false;
	}
	
	public virtual void OnEnable ()
	{
		// Don't treat as actually enabled on first load
		if(!loaded)
		{
			loaded = true;
			return;
		}
			
		SetChildrenActive(true);
		// Stored truncated to int; Update compares it with the parent's current z.
		z = (int)transform.parent.position.z;
	}
	
	public virtual void OnDisable ()
	{
		SetChildrenActive(false);
	}
	
	public virtual void SetChildrenActive (bool active)
	{
		for(var i = 0; i < renderers.Length; i++)
		{
			Renderer r = renderers[i];
			if(r)
				r.enabled = active;
		}
	}
}
