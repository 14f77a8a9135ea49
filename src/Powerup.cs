/*
 * A pooled pickup that hides itself instead of being deactivated: disabling the component turns
 * off its renderers, collider and rigidbody collisions, and re-enabling restores them and resets
 * the collected state. Awake swaps the prefab's collect sound for a pooled copy, Update spins the
 * sprite or plays a short toss arc, and Collect applies the effect by type before disabling the
 * component. The first OnEnable after Awake is skipped so that only pool reuse triggers the reset.
 */
using System;
using System.Linq;
using UnityEngine;
[Serializable]
public class Powerup : MonoBehaviour
{
    public AudioSource sfxCollect;
    public PowerupType type;
    public float value;
    public GameObject sprite;
    public bool spin = true;
    public bool move;
    public bool collectable = true;
    private bool collected;
    private float speedY = 20f;
    private Renderer[] renderers = new Renderer[]{};
    private SphereCollider sphereCollider;
    private bool loaded;
    public virtual void Awake()
    {
        if (move)
        {
            // A moving pickup starts drifting sideways at 5 units per second until Update lands
            // it.
            Vector3 velocity = rigidbody.velocity;
            velocity.x = 5;
            rigidbody.velocity = velocity;
        }
        var soundEffectsParent = sfxCollect.transform.parent.gameObject;
        // The sound comes from ObjectPools and its original parent is destroyed, so the pickup
        // keeps only the pooled source.
        var item = ObjectPools.Instance().GetSingleObject(sfxCollect.gameObject);
        sfxCollect = (item.GetComponent(typeof(AudioSource)) as AudioSource);
        UnityEngine.Object.Destroy(soundEffectsParent);
        renderers = gameObject.GetComponentsInChildren(typeof(Renderer)).Cast<Renderer>().ToArray();
        sphereCollider = (transform.Find("Collider").gameObject.GetComponent(typeof(SphereCollider)) as SphereCollider);
    }
    public virtual void OnEnable()
    {
        // The first enable follows Awake with fresh state; later enables come from reuse and need
        // the reset.
        if (! loaded)
        {
            loaded = true;
        }
        else
        {
            SetChildrenActive(true);
            collected = false;
            Vector3 angles = sprite.transform.localEulerAngles;
            angles.y = 0;
            sprite.transform.localEulerAngles = angles;
        }
    }
    public virtual void OnDisable()
    {
        SetChildrenActive(false);
    }
    public virtual void SetChildrenActive(bool active)
    {
        for (int i = 0; i < renderers.Length; i++)
        {
            Renderer r = renderers[i];
            if (r)
            {
                r.enabled = active;
            }
        }
        if (sphereCollider)
        {
            sphereCollider.enabled = active;
        }
        if (rigidbody)
        {
            rigidbody.detectCollisions = active;
        }
    }
    public virtual void Update()
    {
        if (! move)
        {
            if (spin)
            {
                Vector3 angles = sprite.transform.localEulerAngles;
                angles.y = angles.y + Time.deltaTime * 250f;
                sprite.transform.localEulerAngles = angles;
            }
        }
        else
        {
            // The sprite is thrown upward at speedY 20 with a gravity of 50 per second squared: it
            // peaks about 4 units up after 0.4 s and lands after about 0.8 s.
            speedY -= Time.deltaTime * 50f;
            Vector3 spritePosition = sprite.transform.localPosition;
            spritePosition.y = spritePosition.y + speedY * Time.deltaTime;
            sprite.transform.localPosition = spritePosition;
            // Landing clamps the sprite to 0, stops the drift and makes the pickup collectable.
            if (! (sprite.transform.localPosition.y > 0))
            {
                spritePosition = sprite.transform.localPosition;
                spritePosition.y = 0;
                sprite.transform.localPosition = spritePosition;
                Vector3 velocity = rigidbody.velocity;
                velocity.x = 0;
                rigidbody.velocity = velocity;
                move = false;
                collectable = true;
            }
        }
    }
    public virtual void Collect(Player target)
    {
        if (! GetCollectable())
        {
            return;
        }
        if (target)
        {
            // Every type except Money, Sharpnado and BonusGame first clears the player's current
            // powerups, so those effects replace each other.
            if (type != PowerupType.Money && type != PowerupType.Sharpnado && type != PowerupType.BonusGame)
            {
                target.ClearPowerups();
            }
            switch (type)
            {
            case PowerupType.Money:
                target.ModifyMoney((int)value);
                break;
            case PowerupType.Boost:
                target.SetBoost((int)value);
                break;
            case PowerupType.MegaBoost:
                target.SetBoost((int)value);
                break;
            case PowerupType.Timer:
                target.SetBulletTime(value);
                break;
            case PowerupType.Wings:
                target.SetWings(value);
                break;
            case PowerupType.Recovery:
                target.SetInvincible(value);
                break;
            case PowerupType.Sharpnado:
                target.SetSharpnado(value);
                break;
            case PowerupType.BonusGame:
                target.ModifyBonusGames((int)value);
                break;
            }
        }
        // Reached even with a null target, which marks the pickup used with no effect or sound.
        collected = true;
        if (target)
        {
            sfxCollect.Play();
        }
        // Disabling the component runs OnDisable, hiding the pickup while its GameObject stays
        // active.
        enabled = false;
    }
    public virtual bool GetCollectable()
    {
        return collectable && ! collected;
    }
    /// <summary>
    /// Bypasses the collectable flag but still does nothing for an already collected pickup.
    /// </summary>
    public virtual void ForceCollect(Player target)
    {
        collectable = true;
        Collect(target);
    }
    public virtual void OnTriggerExit(Collider c)
    {
        if (c.gameObject.name == "Mask")
        {
            enabled = false;
        }
    }
}
