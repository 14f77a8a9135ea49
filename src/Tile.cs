/*
 * Turns a tile's renderers off whenever the tile is disabled and back on when it is enabled again,
 * using the list of child renderers cached in Awake.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class Tile : MonoBehaviour {
    private Renderer[] renderers;
    private bool loaded;
    public Tile() {
        this.renderers = new Renderer[0];
    }
    //-----------------------------------------------------------------------------------------------
    public void Awake() {
        var _renderers = new UnityScript.Lang.Array(gameObject.GetComponentsInChildren(typeof(Renderer)));
        this.renderers = (Renderer[])_renderers.ToBuiltin(typeof(Renderer));
    }
    //-----------------------------------------------------------------------------------------------
    public void OnEnable() {
        // if first load, no
        if(!this.loaded){
            // The first enable is skipped, so renderers keep their starting state; every later
            // enable turns them all on.
            this.loaded = true;
        }
        // if not first load, yes
        else{
            SetChildrenActive(true);
        }
    }
    //-----------------------------------------------------------------------------------------------
    public void OnDisable() {
        SetChildrenActive(false);
    }
    //-----------------------------------------------------------------------------------------------
    public void SetChildrenActive(bool active) {
        for(var i = 0; i < this.renderers.Length; i++){
            var renderer = this.renderers[i];
            // Destroyed renderers test false and are skipped.
            if(renderer)
                renderer.enabled = active;
        }
    }
}
