/*
 * Holds skin textures for the player and enemies, loaded from Resources when the single instance
 * wakes.
 */
using System;
using System.Text;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class Skins : MonoBehaviour {
    [NonSerialized]
    private static Skins instance;
    public Texture2D player;
    public Texture2D[] enemies;
    public void Awake() {
        var skins = new string[]{"Black", "Hispanic", "White"};
        // This needs a "Scene"-tagged object with Gameplay. The player texture is replaced only
        // when multipleSkinColors is set, by a random skin in the folder named by the saved
        // "Player" string.
        if(((Gameplay)GameObject.FindWithTag("Scene").GetComponent(typeof(Gameplay))).GetPlayer().multipleSkinColors)
            player = (Texture2D)Resources.Load("Player/Characters/Skins/" + PlayerPrefs.GetString("Player") + "/" + skins[Random.Range(0, skins.Length)], typeof(Texture2D));
        // Enemy textures follow the order of skins: index 0 Black, 1 Hispanic, 2 White.
        enemies = new Texture2D[skins.Length];
        for(var i = 0; i < enemies.Length; i++)
            enemies[i] = (Texture2D)Resources.Load("Enemies/Skins/" + skins[i], typeof(Texture2D));
    }
    public static Skins Instance() {
        // Created on first use; AddComponent runs Awake at once, so the Gameplay scene object must
        // already exist at the first call.
        if(instance == null)
            instance = (Skins)new GameObject("Skins").AddComponent(typeof(Skins));
        return instance;
    }
}
