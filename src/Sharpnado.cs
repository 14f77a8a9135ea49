using System;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class Sharpnado : MonoBehaviour {
    public AudioSource sfxLoop;
    private float time;
    private float scale;
    private int direction;
    private GameObject sprite;
    private GameObject placement;
    private Player player;
    public void Awake() {
        sprite = transform.Find("Sharpnado").gameObject;
        sprite.transform.localScale = new Vector3(scale, scale, scale);
        placement = transform.Find("Placement").Find("float").gameObject;
        var sfxLoopParent = sfxLoop.transform.parent.gameObject;
        // The loop is swapped for a pooled copy, then the object that held the original is
        // destroyed, so sfxLoop must sit under its own parent object.
        sfxLoop = (AudioSource)ObjectPools.Instance().GetSingleObject(sfxLoop.gameObject).GetComponent(typeof(AudioSource));
        UnityEngine.Object.Destroy(sfxLoopParent);
        // Starts hidden; SetTime turns it on.
        gameObject.SetActiveRecursively(false);
    }
    public void Update() {
        // if scene has not started yet, return
        if(Time.timeScale == 0)
            return;
        // Time is clamped at zero so the time == 0 checks below can fire exactly.
        time -= Time.deltaTime;
        if(time < 0)
            time = 0;
        // set direction
        if(time >= 0.25f) {
            direction = 1;
        }
        // now detaching
        else {
            direction = 0;
            // if rider stil attached, detach
            if(player.transform.parent != transform.parent) {
                player.transform.parent = transform.parent;
                placement.animation.Stop();
            }
        }
        // while less than 3 seconds are left
        if(time < 3) {
            // instead of just disabling the renderer, we flick the sprite on and off
            sprite.renderer.enabled = !sprite.renderer.enabled;
        }
        // if 3 or more seconds are left
        if(time >= 3) {
            if(!sprite.renderer.enabled)
                sprite.renderer.enabled = true;
        }
        // Scale moves 2 units per second, so a full grow or shrink takes 0.5 s; the final 0.25 s
        // shrinks it only to about half.
        scale = Mathf.MoveTowards(scale, direction, Time.deltaTime * 2);
        if(time == 0)
            scale = 0;
        sprite.transform.localScale = new Vector3(scale, scale, scale);
        // Spins 250 degrees per second, scaled by the player's speed multiplier.
        Vector3 vector = sprite.transform.localEulerAngles;
        vector.y += Time.deltaTime * 250f * player.GetSpeedMultiplier();
        sprite.transform.localEulerAngles = vector;
        placement.animation["Take 001"].speed = player.GetSpeedMultiplier() * 2;
        // if no time left then disable disk
        if(time == 0)
            gameObject.SetActiveRecursively(false);
    }
    public void FixedUpdate() {
        // Kept awake so OnTriggerStay keeps firing while nothing moves.
        if(GetComponent<Rigidbody>().IsSleeping())
            GetComponent<Rigidbody>().WakeUp();
    }
    /// <summary>
    /// Walks up the hierarchy to the first Enemy; a collider with no Enemy above it is ignored.
    /// </summary>
    public void OnTriggerStay(Collider c) {
        var targetTransform = c.gameObject.transform;
        Enemy enemy = null;
        while(!enemy) {
            enemy = (Enemy)targetTransform.gameObject.GetComponent(typeof(Enemy));
            if(!enemy)
                targetTransform = targetTransform.parent;
            if(!targetTransform)
                return;
        }
        enemy.Damage();
        // Called every physics step the contact lasts, so Damage and OnEnemyKilled may repeat for
        // one enemy.
        player.OnEnemyKilled();
    }
    public void OnDisable() {
        if(sfxLoop)
            sfxLoop.Stop();
    }
    public void SetPlayer(Player target) {
        player = target;
    }
    /// <summary>
    /// While already active this only extends the time; from inactive it also starts the loop sound
    /// and resets the spin.
    /// </summary>
    public void SetTime(float value) {
        direction = 1;
        if(gameObject.active)
            time = value;
        // if setting from cero then restart
        else {
            if(!sfxLoop.isPlaying)
                sfxLoop.Play();
            time = value;
            gameObject.SetActiveRecursively(true);
            var vector = sprite.transform.localEulerAngles;
            vector.y = 0;
            sprite.transform.localEulerAngles = vector;
        }
    }
    public float GetTime() {
        return time;
    }
    public int GetDirection() {
        return direction;
    }
    public GameObject GetPlacement() {
        return placement;
    }
}
