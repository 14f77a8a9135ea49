/*
 * Runs one lane enemy from spawn until it is retired. Awake caches the child objects Sprite,
 * Collider and Shadow and swaps the sounds for pooled copies. The first OnEnable only marks the
 * enemy loaded; each later one resets pose, skin, lane and target x so the object can be reused.
 * The enemy stays idle until its collider enters the trigger named "Zone" plus its zone number.
 * Activate then starts its clip, and Update moves it by EnemyType, at a quarter speed during
 * player bullet time. Damage or leaving the "Mask" trigger disables the component, and OnDisable
 * hides its renderers, animations and colliders.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class Enemy : MonoBehaviour
{
    public AudioSource sfxDeath;
    public AudioSource sfxAction;
    public EnemyType type = EnemyType.stationary;
    public bool multipleSkinColors = true;
    public int penalty = 0;
    public bool invulnerableToBoost = false;
    public bool loopIntroAnimation = false;
    public bool loopEndingAnimation = false;
    /// <summary>
    /// Separate from type: when set, the enemy never moves and skips lane setup, while an enemy of
    /// type stationary still moves.
    /// </summary>
    public bool stationary = false;
    public bool animatePlayerDamage = false;
    /// <summary>
    /// Suffix of the trigger name that activates this enemy; diving enemies in side lanes pick 1 or
    /// 2.
    /// </summary>
    private int zone = 1;
    private bool activated = false;
    /// <summary>
    /// -1, 0 or 1, taken from the spawn x in OnEnable.
    /// </summary>
    private int lane;
    /// <summary>
    /// Outer side (-1 or 1) the enemy starts from; middle-lane enemies pick one at random.
    /// </summary>
    private int side = 0;
    private GameObject sprite;
    private SphereCollider sphereCollider;
    private Collider genericCollider;
    private GameObject shadow;
    private Gameplay gameplay;
    /// <summary>
    /// Local x that Update moves the enemy toward.
    /// </summary>
    private float target = 0;
    /// <summary>
    /// While nonzero, Update waits for the first Animation to finish and then replays the jump.
    /// </summary>
    private float delay = 0;
    private Animation[] animations;
    private Renderer[] renderers;
    private string currentAnimation = String.Empty;
    private bool dead = false;
    /// <summary>
    /// +1 or -1; a dead enemy moves by its negation in x, away from the player.
    /// </summary>
    private int flightDirection = 1;
    private bool inBulletTime = false;
    /// <summary>
    /// 0.25 during player bullet time, otherwise 1; scales movement, animation speed and action
    /// sound pitch.
    /// </summary>
    private float bulletTimeMultiplier = 1;
    private Renderer[] spriteRenderers = new Renderer[0];
    /// <summary>
    /// False until the first OnEnable, which comes right after Awake and skips the reset.
    /// </summary>
    private bool loaded = false;

    public virtual void Awake()
    {
        gameplay = (Gameplay) GameObject.FindWithTag("Scene").GetComponent(typeof(Gameplay));
        sprite = transform.Find("Sprite").gameObject;
        GameObject collider = transform.Find("Collider").gameObject;
        sphereCollider = (SphereCollider) collider.GetComponent(typeof(SphereCollider));
        genericCollider = (Collider) collider.GetComponent(typeof(Collider));
        shadow = transform.Find("Shadow").gameObject;
        renderers = gameObject.GetComponentsInChildren<Renderer>();
        animations = sprite.GetComponentsInChildren<Animation>();
        spriteRenderers = sprite.GetComponentsInChildren<Renderer>();
        // Kept so the original holder of the death sound can be destroyed once the pooled copy
        // replaces the reference.
        GameObject sfxDeathParent = sfxDeath.transform.parent.gameObject;
        sfxDeath = (AudioSource) ObjectPools.Instance().GetSingleObject(sfxDeath.gameObject).GetComponent(typeof(AudioSource));
        if(sfxAction) sfxAction = (AudioSource) ObjectPools.Instance().GetSingleObject(sfxAction.gameObject).GetComponent(typeof(AudioSource));
        
        Destroy(sfxDeathParent);
    }

    public virtual void OnEnable()
    {
        if(!(loaded)) {
            this.loaded = true;
        }
        else {
            var i = default(int);
            SetChildrenActive(true);
            activated = false;
          	dead = false;
          	shadow.renderer.enabled = true;
          	if(stationary) {
          		// An enemy with the stationary flag that animates player damage is rewound to the
          		// start of "Take 001" and held at speed 0 until OnPlayerDamage plays it.
          		if(animatePlayerDamage) {
          	        i = 0;
          	        while(i < animations.Length) {
          	            var animation = animations[i];
          	            animation["Take 001"].time = 0;
          	            animation["Take 001"].speed = 0;
          	            animation.Play();
          		        i++;
          	        }
          	    
          	    }
          	    // Enemies with the stationary flag keep their pose and position, so none of the
          	    // lane setup below applies.
          	    return;
          	}
          	
          	zone = 1;
          	delay = 0;
          	inBulletTime = false;
          	bulletTimeMultiplier = 1;
          	sprite.transform.localPosition = new Vector3(0, 0, 0);
          	var localEulerAngles = sprite.transform.localEulerAngles;
          	localEulerAngles.y = 0;
          	sprite.transform.localEulerAngles = localEulerAngles;
          	sphereCollider.transform.localPosition = new Vector3(0, 1.25f, 0);
          	sphereCollider.radius = 0.5f;
          	shadow.transform.localScale = new Vector3(0.15f, 1, 0.15f);
          	i = 0;
          	while(i < spriteRenderers.Length) {
          	    var renderer = spriteRenderers[i];
          	    if(renderer.enabled) {
          	        // Each enabled sprite renderer gets a random texture from the shared enemy
          	        // skin list.
          	        if(renderer.material && multipleSkinColors) renderer.material.mainTexture = Skins.Instance().enemies[UnityEngine.Random.Range(0, Skins.Instance().enemies.Length)];
          	    }
          	    i++;
          	}
          	// The enemy is not yet activated here, so this is "StanceTwoJump"; it stays frozen on
          	// its first frame unless the intro loops.
          	var label = GetJumpAnimationLabel();
          	PlayAnimation(label);
          	if(!loopIntroAnimation) SetAnimationSpeed(label, 0);
          	// Lane from the spawn x: rounding to 0 gives the middle lane, and otherwise the sign
          	// picks the lane, e.g. x 0.4 gives 0 and x -2 gives -1.
          	if(Mathf.Round(transform.position.x) == 0) {
          		lane = 0;
          	}
          	else if(!(transform.position.x >= 0)) {
          		lane = -1;
          	}
          	else {
          		lane = 1;
          	}
          	var side = lane;
          	if(side == 0) {
          		side = UnityEngine.Random.Range(0, 2);
          		if(side == 0) {
          			side = -1;
          		}
          	}
          	this.side = side;
          	var position = transform.position;
          	// Spawns two lane spacings out on the chosen side, e.g. side -1 with spacing 2 gives x
          	// = -4.
          	position.x = side * gameplay.GetLaneSpacing() * 2;
          	transform.position = position;
          	switch(type) {
          		case (EnemyType.stationary): {
          			// Enemies of type stationary step in to the outer lane on their side; running
          			// and diving ones head for their own lane.
          			target = side * gameplay.GetLaneSpacing();
          			break;
          		}
          		case (EnemyType.running): {
          			target = lane * gameplay.GetLaneSpacing();
          			break;
          		}
          		case (EnemyType.diving): {
          			target = lane * gameplay.GetLaneSpacing();
          			var localPosition = sphereCollider.transform.localPosition;
          			localPosition.y = 2;
          			sphereCollider.transform.localPosition = localPosition;
          			if(lane != 0) {
          				// Diving enemies in side lanes wait at random for zone 1 or zone 2.
          				zone = UnityEngine.Random.Range(0, 2) + 1;
          			}
          			break;
          		}
          	}
        }
    }

    public virtual void OnDisable()
    {
        SetChildrenActive(false);
    }

    public virtual void SetChildrenActive(bool active)
    {
        var i = default(int);
    	i = 0;
    	while(i < renderers.Length) {
    	    var renderer = renderers[i];
    	    // Unity's null check skips components that have already been destroyed.
    	    if(renderer) renderer.enabled = active;
    	    i++;
    	}
    	i = 0;
    	while(i < animations.Length) {
    	    var animation = animations[i];
    	    if(animation) animation.enabled = active;
    	    i++;
    	}
    	if(genericCollider) genericCollider.enabled = active;
    	if(rigidbody) rigidbody.detectCollisions = active;
    }

    public virtual void LateUpdate()
    {
    	// Runs after Update and the death flight have moved the enemy, and keeps the shadow just
    	// above world ground.
    	var position = shadow.transform.position;
    	position.y = 0.01f;
    	shadow.transform.position = position;
    }

    public virtual void Update()
    {
        if(!(activated)) {
        	return ;
        }
          
        if(dead) {
        	// A dead enemy flies up, sideways away from the player and back along local -z at 15
        	// units per second until OnDamageEnd disables it.
        	transform.Translate(new Vector3(-flightDirection, 1, -2) * UnityEngine.Time.deltaTime * 15);
        	return ;
        }
          
        if(stationary) {
        	return ;
        }
          
        if(gameplay.GetPlayer().GetBulletTime() != 0) bulletTimeMultiplier = 0.25f;
        	else bulletTimeMultiplier = 1.0f;
        // On entering or leaving bullet time, the current clip is reapplied at normal speed so the
        // new multiplier takes effect.
        if((!(inBulletTime) && gameplay.GetPlayer().GetBulletTime() != 0) || (inBulletTime && gameplay.GetPlayer().GetBulletTime() == 0)) {
        	SetAnimationSpeed(currentAnimation, 1);
        	inBulletTime = !inBulletTime;
        }
          
        if(delay != 0) {
        	// Needs at least one Animation. The hop waits for the first one to finish, then plays
        	// the jump, now "StanceOneJump" since the enemy is active.
        	if(animations[0].isPlaying) {
        	    return ;
        	}
        	delay = 0;
        	PlayAnimation(GetJumpAnimationLabel());
        }
          
        // Largest x step for this frame: 5 units per second, scaled by bullet time.
        var targetDistance = UnityEngine.Time.deltaTime * 5 * bulletTimeMultiplier;
        if(sfxAction) sfxAction.pitch = bulletTimeMultiplier;
        switch(type) {
        	case (EnemyType.stationary): {
        		// A middle-lane enemy of type stationary first steps out to its side lane. Once
        		// MoveTowards lands exactly on that lane, the target becomes 0, and the delay hops
        		// it back to the middle after the current clip.
        		if(lane == 0 && Mathf.Round(target) != lane) {
        			if(transform.localPosition.x == target) {
        				target = 0;
        				delay = 1;
        			}
        		}
        		break;
        	}
        	case (EnemyType.running): {
        		// Running enemies advance along local -z at 5 units per second.
        		transform.localPosition += new Vector3(0, 0, UnityEngine.Time.deltaTime * -5 * bulletTimeMultiplier);
        		break;
        	}
        	case (EnemyType.diving): {
        		targetDistance *= 1.75f;
        		var shadowDistance = Mathf.Abs(transform.localPosition.x-target);
        		var divingPosition = transform.localPosition;
        		// Height is -2 plus the distance to target times the multiplier, capped at 0, so
        		// the diver stays level until within 2 units and then sinks; e.g. 0.5 away at full
        		// speed gives y -1.5.
        		divingPosition.y = -2 + (shadowDistance * bulletTimeMultiplier);
        		transform.localPosition = divingPosition;
        		if(transform.localPosition.y > 0) {
        		    var groundPosition = transform.localPosition;
        		    groundPosition.y = 0;
        		    transform.localPosition = groundPosition;
        		}
        		// Diving steps are 1.75 times the base step, halved for side lanes.
        		if(lane != 0) {
        			targetDistance *= 0.5f;
        		}
        		else if(zone == 2) {
        			targetDistance *= 2;
        		}
        		break;
        	}
        }
        var localPosition = transform.localPosition;
        localPosition.x = Mathf.MoveTowards(transform.localPosition.x, target, targetDistance);
        transform.localPosition = localPosition;
        switch(this.type) {
        	case (EnemyType.stationary): {
        		// Once the first Animation finishes, enemies with loopEndingAnimation switch to
        		// "Loop".
        		if(!(animations[0].isPlaying) && loopEndingAnimation) {
        		    PlayAnimation("Loop");
        		}
        		break;
        	}
        	case (EnemyType.running): {
        		// Only an object with exactly this name raises its sprite to local y 1 at 5 units
        		// per second and lifts its collider to 2.5.
        		if(!(dead) && gameObject.name == "RunningChickenSuit(Clone)") {
        			if(!(sprite.transform.localPosition.y >= 1)) {
        				var spritePosition = sprite.transform.localPosition;
        				spritePosition.y += UnityEngine.Time.deltaTime * 5 * bulletTimeMultiplier;
        				sprite.transform.localPosition = spritePosition;
        				if(!(sprite.transform.localPosition.y < 1)) {
        					var topPosition = sprite.transform.localPosition;
        					topPosition.y = 1;
        					sprite.transform.localPosition = topPosition;
        				}
        				var colliderPosition = sphereCollider.transform.localPosition;
        				colliderPosition.y = 2.5f;
        				sphereCollider.transform.localPosition = colliderPosition;
        			}
        		}
        		break;
        	}
        }
    }

    public virtual void Damage()
    {
        if(dead) {
        	return ;
        }
          
        dead = true;
        // The cast truncates toward zero, so within one unit of the player the result is 0 and the
        // enemy's own sign picks the side. E.g. enemy x 0.5 and player x 0 gives 0, then -1, and
        // Update's negation pushes it toward +x.
        var flightDirection = (int) (gameplay.GetPlayer().transform.position.x - transform.position.x);
        if(flightDirection == 0) {
        	flightDirection = 1;
        	if(transform.position.x > 0) flightDirection *= -1;
        }
        // Reduced to +1 or -1.
        this.flightDirection = flightDirection / Mathf.Abs(flightDirection);
        if(sfxAction) sfxAction.Stop();
        OnPlayerDamage();
        // Freezes the current clip for the fly-off; enemies with the stationary flag keep
        // animating for OnPlayerDamage.
        if(!stationary) SetAnimationSpeed(currentAnimation, 0);
        shadow.renderer.enabled = false;
        StartCoroutine(OnDamageEnd());
    }

    public virtual IEnumerator OnDamageEnd()
    {
        // One second of scaled time; disabling the component calls OnDisable, which hides
        // renderers and colliders.
        yield return new WaitForSeconds(1);
        enabled = false;
    }

    public virtual void OnTriggerEnter(Collider c)
    {
        // The enemy activates only on the trigger whose name ends in its own zone number, such as
        // "Zone2".
        if(c.gameObject.name == "Zone" + zone) Activate();
    }

    public virtual void OnTriggerExit(Collider c)
    {
        if(c.gameObject.name == "Mask") {
        	// Leaving the trigger named "Mask" retires the enemy the same way death does.
        	enabled = false;
        }
    }

    public virtual void PlayAnimation(string label)
    {
        // Stored so that bullet-time changes in Update can rescale the playing clip.
        currentAnimation = label;
        SetAnimationSpeed(label, 1);
        for(var i = 0; i < animations.Length; i++) {
        	var animation = animations[i];
        	// Every child Animation restarts the clip from time 0, which keeps them in step.
        	animation[label].time = 0;
        	animation.Play(label);
        }
    }

    public virtual void SetAnimationSpeed(string label, float speed)
    {
        // "Tackle" always plays at 70% speed, and the final speed is also scaled by the
        // bullet-time multiplier from the last Update.
        if(label == "Tackle") speed *= 0.7f;
        for(var i = 0; i < animations.Length; i++) {
        	var animation = animations[i];
        	animation[label].speed = speed * bulletTimeMultiplier;
        }
    }

    private void Activate()
    {
        activated = true;
        // Enemies with the stationary flag only become active; they get no clip and no action
        // sound.
        if(stationary) {
        	return ;
        }
          
        switch(type) {
        	case (EnemyType.stationary): {
        		PlayAnimation(GetJumpAnimationLabel());
        		break;
        	}
        	case (EnemyType.running): {
        		PlayAnimation("Charge");
        		break;
        	}
        	case (EnemyType.diving): {
        		PlayAnimation("Tackle");
        		// Diving pose: the sprite turns 90 degrees times side, shifts half a unit by -side
        		// and lifts to 1.75. The collider radius grows from 0.5 to 0.875, and the shadow's
        		// x and z grow from 0.15 to 0.225.
        		var multiplier = -side;
        		var localEulerAngles = sprite.transform.localEulerAngles;
        		localEulerAngles.y -= 90 * multiplier;
        		sprite.transform.localEulerAngles = localEulerAngles;
        		var localPosition = sprite.transform.localPosition;
        		localPosition.x += multiplier * 0.5f;
        		sprite.transform.localPosition = localPosition;
        		var spritePosition = sprite.transform.localPosition;
        		spritePosition.y = 1.75f;
        		sprite.transform.localPosition = spritePosition;
        		sphereCollider.radius *= 1.75f;
        		var localScale = shadow.transform.localScale;
        		localScale.x *= 1.5f;
        		shadow.transform.localScale = localScale;
        		var shadowScale = shadow.transform.localScale;
        		shadowScale.z = shadowScale.x;
        		shadow.transform.localScale = shadowScale;
        		break;
        	}
        }
        // The action sound starts only if it is not already playing, and its pitch follows bullet
        // time.
        if(sfxAction && !(sfxAction.isPlaying)) sfxAction.Play();
        if(sfxAction) sfxAction.pitch = bulletTimeMultiplier;
    }

    public virtual void OnPlayerDamage()
    {
        sfxDeath.Play();
        // The death sound always plays; the steps below run only when animatePlayerDamage is set.
        if(!(animatePlayerDamage)) {
        	return ;
        }
          
    	shadow.renderer.enabled = false;
    	for(var i = 0; i < animations.Length; i++) {
    		var animation = animations[i];
    		// Only enemies with the stationary flag play the "Take 001" clip that OnEnable froze.
    		if(stationary) {
    			animation["Take 001"].speed = 1;
    			animation.Play("Take 001");
    		}
    	}
    }

    private string GetJumpAnimationLabel()
    {
        // Before activation the jump is "StanceTwoJump"; after activation it is "StanceOneJump".
        if(!(activated)) return "StanceTwoJump";
        return "StanceOneJump";
    }

    public virtual int GetZone()
    {
        return zone;
    }

    /// <summary>
    /// 0 until OnEnable's reset runs for an enemy without the stationary flag; -1 or 1 after that.
    /// </summary>
    public virtual int GetSide()
    {
        return side;
    }

    public virtual bool GetDead()
    {
        return dead;
    }

    public virtual void Main()
    {
    }
}
