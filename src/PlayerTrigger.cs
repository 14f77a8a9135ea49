/*
 * Resolves contacts between the player's trigger and enemies or powerups, checked every physics
 * step while they overlap. An enemy hit either kills the enemy during boost or damages the player
 * with a type chosen from the enemy kind; a powerup contact goes to Collect, whose collected flag
 * keeps repeated stays from collecting twice.
 */
using System;
using UnityEngine;
[Serializable]
public class PlayerTrigger : MonoBehaviour
{
    private Player player;
    public virtual void Awake()
    {
        // The trigger sits on a child of the Player object.
        player = (transform.parent.gameObject.GetComponent(typeof(Player)) as Player);
    }
    public virtual void OnTriggerStay(Collider c)
    {
        if (c.gameObject.name == "Terrain")
        {
            return;
        }
        string layerName = LayerMask.LayerToName(c.gameObject.layer);
        var targetTransform = c.gameObject.transform;
        if (layerName == "EnemyCollider")
        {
            Enemy enemy = null;
            // The collider may be on a child object, so the walk climbs parents until one carries
            // an Enemy.
            while (! enemy)
            {
                enemy = targetTransform.gameObject.GetComponent(typeof(Enemy)) as Enemy;
                if (! enemy)
                {
                    targetTransform = targetTransform.parent;
                }
            }
            // Nothing happens while the player is dead, the enemy is dead, the player is
            // invincible or the sharpnado object is active.
            if (player.GetDead())
            {
                return;
            }
            if (enemy.GetDead())
            {
                return;
            }
            if (player.GetInvincible() != 0)
            {
                return;
            }
            if (player.GetSharpnado().gameObject.active)
            {
                return;
            }
            // Boost only kills enemies not marked invulnerableToBoost; those still damage the
            // player.
            if (player.GetBoost() != 0 && (! enemy.invulnerableToBoost))
            {
                enemy.Damage();
                player.OnEnemyKilled();
            }
            else
            {
                string damageType = string.Empty;
                int side = default(int);
                switch (enemy.type)
                {
                case EnemyType.stationary:
                    damageType = "HitWall";
                    side = 0;
                    break;
                case EnemyType.running:
                    damageType = "HitWall";
                    side = 0;
                    break;
                case EnemyType.diving:
                    // A diving enemy in zone 1 trips the player with side 0; any other zone counts
                    // as a wall hit from the enemy's side.
                    if (enemy.GetZone() == 1)
                    {
                        damageType = "Trip";
                        side = 0;
                    }
                    else
                    {
                        damageType = "HitWall";
                        side = enemy.GetSide();
                    }
                    break;
                }
                player.Damage(damageType, side, enemy);
                enemy.OnPlayerDamage();
            }
        }
        if (layerName == "PowerupCollider")
        {
            if (player.GetDead())
            {
                return;
            }
            Powerup powerup = null;
            while (! powerup)
            {
                powerup = targetTransform.gameObject.GetComponent(typeof(Powerup)) as Powerup;
                if (! powerup)
                {
                    targetTransform = targetTransform.parent;
                }
            }
            powerup.Collect(player);
        }
    }
}
