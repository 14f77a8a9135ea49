/*
 * Runs a three-lane runner character: it takes input forwarded by the gamepad, moves the body
 * between lanes and along a hand-integrated jump arc, pushes it forward each frame, and handles
 * powerup timers, falls into holes, death and revival. Awake caches child objects and scene
 * components and spawns a companion Sharpnado. Update then runs Powerups, Control and Animate in
 * that order, and LateUpdate pins the shadow and Sharpnado to the player. OnInput sets lane and
 * jump state that Control consumes later. Powerup state is kept in plain floats, where zero means
 * inactive.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Player : MonoBehaviour {
	
	/// <summary>
	/// These are assigned in the inspector; sfxRun is stopped on jumps and death, and its pitch
	/// follows the speed multiplier.
	/// </summary>
	public AudioSource sfxDeath;
	public AudioSource sfxGround;
	public AudioSource sfxJump1;
	public AudioSource sfxJump2;
	public AudioSource sfxRun;
	
	public GameObject football;
	
	/// <summary>
	/// When true, Start swaps each renderer's main texture for the current skin.
	/// </summary>
	public bool multipleSkinColors = true;
	/// <summary>
	/// randomizeJumpSounds picks between the two jump clips at random; forceJumpSounds removes the
	/// one-in-three chance that PlayJumpSfx stays silent.
	/// </summary>
	public bool randomizeJumpSounds = true;
	public bool forceJumpSounds;
	
	public int bonusGames;
	
	private Gameplay gameplay;
	private Scroller scroller;
	private GamepadExtended gamepad;
	private HeadsUpDisplay headsUpDisplay;
	private Vector2 tilt;
	
	private GameObject sprite;
	private CapsuleCollider capsuleCollider;
	private CapsuleCollider capsuleTrigger;
	private GameObject shadow;
	
	/// <summary>
	/// Blocks input, animation and powerups; Control still runs while dead if targetHole is set, so
	/// the fall into the hole continues.
	/// </summary>
	private bool dead;
	
	private Animation[] animations;
	private Renderer[] renderers;
	/// <summary>
	/// Mirrors the last value passed to RenderersEnabled so Powerups can blink the sprite and later
	/// restore it.
	/// </summary>
	private bool renderersEnabled = true;
	
	/// <summary>
	/// Lane index kept in -1..1; it is multiplied by the gameplay lane spacing to get local x.
	/// </summary>
	private int targetLane;
	/// <summary>
	/// Initial upward speed; its negative, times jumpMultiplier, also caps the fall speed.
	/// </summary>
	private float jump = 7.5f;
	/// <summary>
	/// z is forward speed, where 10 is normal (GetSpeedMultiplier divides by it); y is vertical
	/// speed, integrated by hand in Control.
	/// </summary>
	private Vector3 velocity = new Vector3 (0, 0, 10);
	private bool jumping;
	private bool shifting;
	private string currentAnimation = string.Empty;
	private int money;
	/// <summary>
	/// wings, invincible and bulletTime are seconds left, counted down in Powerups; boost instead
	/// holds the scroller yard mark at which it ends.
	/// </summary>
	private float wings;
	private float boost;
	private float invincible;
	private float bulletTime;
	/// <summary>
	/// Scales jump velocity: 1.5 with wings, 0.25 for a Sharpnado jump, reset to 1 on landing.
	/// </summary>
	private float jumpMultiplier = 1;
	
	private Vector3 footballDefaultPosition;
	private GameObject newground;
	/// <summary>
	/// Clip on the object passed to SetNewground; its speed tracks running speed.
	/// </summary>
	private string newgroundAnimationLabel = "PlayingField 5 Strip";
	private Jumbotron jumbotron;
	
	private bool displayingPowerup;
	/// <summary>
	/// Starting amount of the latest powerup, used as the denominator of the HUD timer fraction.
	/// </summary>
	private float timerStartValue;
	
	/// <summary>
	/// Enemies ahead in the player's lane when the jump began; they are scored on landing.
	/// </summary>
	private Enemy[] jumpedEnemyCandidates = new Enemy[0];
	/// <summary>
	/// Session counts; the Total fields are loaded from PlayerPrefs in Awake, and achievements are
	/// checked against total plus session.
	/// </summary>
	private int enemiesJumped;
	private int enemiesKilled;
	private int enemiesJumpedTotal;
	private int enemiesKilledTotal;
	
	private Hole[] jumpedHoleCandidates = new Hole[0];
	private int holesJumped;
	private int holesJumpedTotal;
	
	private Sharpnado sharpnado;
	/// <summary>
	/// Set when the Sharpnado rises under a grounded player; during it lane shifts are allowed and
	/// the hop is short.
	/// </summary>
	private bool sharpnadoJumping;
	
	/// <summary>
	/// Hole the player fell into; while set, ground clamping is skipped and forward motion is held
	/// back at the hole's far edge.
	/// </summary>
	private Hole targetHole;
	
	public void Awake () {
		// Children are matched by exact name; any other children are ignored.
		foreach (Transform t in transform) {
			switch (t.gameObject.name) {
				case "Sprite":
					this.sprite = t.gameObject;
					break;
				case "Collider":
					this.capsuleCollider = t.gameObject.GetComponent(typeof (CapsuleCollider)) as CapsuleCollider;
					break;
				case "Trigger":
					this.capsuleTrigger = t.gameObject.GetComponent(typeof (CapsuleCollider)) as CapsuleCollider;
					break;
				case "Shadow":
					this.shadow = t.gameObject;
					break;
			}
		}
		
		this.animations = sprite.GetComponentsInChildren<Animation>();
		
		this.renderers = sprite.GetComponentsInChildren<Renderer>();
		
		this.gameplay = GameObject.FindWithTag("Scene").GetComponent(typeof (Gameplay)) as Gameplay;
		this.scroller = GameObject.Find("Scroller").GetComponent(typeof (Scroller)) as Scroller;
		this.gamepad = GameObject.Find("Gamepad").GetComponent(typeof (GamepadExtended)) as GamepadExtended;
		this.headsUpDisplay = GameObject.Find("HeadsUpDisplay").GetComponent(typeof (HeadsUpDisplay)) as HeadsUpDisplay;
		
		// Kinematic, gravity off and Y frozen, so physics never moves the body; all motion comes
		// from transform writes in Control.
		rigidbody.freezeRotation = true;
		rigidbody.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation;
		rigidbody.mass = 0.0000001f;
		rigidbody.drag = 0;
		rigidbody.angularDrag = 0;
		rigidbody.useGravity = false;
		rigidbody.isKinematic = true;
		rigidbody.collisionDetectionMode = CollisionDetectionMode.Discrete;
		rigidbody.interpolation = RigidbodyInterpolation.None;
		
		// Cuts the name at the first "(", so "Player(Clone)" becomes "Player".
		gameObject.name = gameObject.name.Split("(".ToCharArray()[0])[0];
		
		PlayAnimation("Run");
		sfxRun.Play();
		// The gamepad calls OnInput from here on.
		gamepad.SetPlayer(this);
		
		if (football) {
			// Kept so SetInvincible can put the football back after a death.
			footballDefaultPosition = football.transform.localPosition;
		}
		
		enemiesJumpedTotal = PlayerPrefs.GetInt("EnemiesJumpedTotal");
		enemiesKilledTotal = PlayerPrefs.GetInt("EnemiesKilledTotal");
		holesJumpedTotal = PlayerPrefs.GetInt("HolesJumpedTotal");
		
		// Loaded from Resources and parented to the gameplay object; LateUpdate keeps it a quarter
		// unit ahead of the player.
		sharpnado = (Instantiate(Resources.Load("Player/Sharpnado", typeof (GameObject))) as GameObject).GetComponent(typeof (Sharpnado)) as Sharpnado;
		sharpnado.transform.parent = gameplay.transform;
		sharpnado.transform.position = new Vector3(0, 0, 0);
		sharpnado.SetPlayer(this);
	}
	
	private IEnumerator Test () {
		yield return new WaitForSeconds(1);
		SetSharpnado(15);
		yield return new WaitForSeconds(14.9f);
		SetSharpnado(15);
	}
	
	public void Start () {
		foreach (Renderer r in renderers) {
			// Reading r.material gives each renderer its own material instance, so the shared
			// asset keeps its texture.
			if (r.material && multipleSkinColors) {
				r.material.mainTexture = Skins.Instance().player;
			}
		}
		
		jumbotron = GameObject.Find("Jumbotron").GetComponent(typeof (Jumbotron)) as Jumbotron;
	}
	
	public void Update () {
		// Skips frames while paused. Powerups runs before Control so timers that expire this frame
		// already count in CheckHoles.
		if (Time.deltaTime == 0 || Time.timeScale == 0) {
			return;
		}
		
		Powerups();
		Control();
		Animate();
	}
	
	public void LateUpdate () {
		Vector3 shadowPosition = shadow.transform.position;
		// Holds the shadow just above the ground at any jump height; runs after Control has moved
		// the player.
		shadowPosition.y = 0.01f;
		shadow.transform.position = shadowPosition;
		sharpnado.transform.position = new Vector3(transform.position.x, 0, transform.position.z + 0.25f);
	}
	
	public void OnCollisionStay (Collision c) {
	}
	
	public void OnInput (Vector2 direction, string type) {
		if (dead) {
			return;
		}
		
		// Nothing is accepted during an ordinary jump; during a Sharpnado jump the next check
		// allows input only while velocity.y is zero, which happens while riding the placement.
		if (jumping && !sharpnadoJumping) {
			// you cannot shift lanes if your already jumping!
			return;
		}
		
		if (jumping && velocity.y != 0) {
			// you cannot shift lanes/jump if your already jumping!
			return;
		}
		
		if (!shifting) {
			// shifting input logic
			bool allowShifting = true;
			
			// Absolute input steps one lane toward the rounded x. Example: targetLane 0 and x -0.6
			// rounds to -1, and -0.6 <= 0, so the lane becomes -1.
			if (type == "absolute") {
				if (targetLane != Mathf.Round(direction.x)) {
					if (direction.x <= targetLane) {
						targetLane--;
					} else {
						targetLane++;
					}
				} else {
					allowShifting = false;
				}
			} else if (type == "relative" && direction.x != 0) {
				targetLane += Mathf.RoundToInt(direction.x);
			} else {
				allowShifting = false;
			}
		
			if (allowShifting) {
				// An out-of-range result is clamped back and no shift starts; only a real lane
				// change sets shifting, picks the animation by the sign of x and plays a sound.
				if (targetLane > 1) {
					targetLane = 1;
				} else if (targetLane < -1) {
					targetLane = -1;
				} else {
					shifting = true;
					if (!sharpnadoJumping) {
						if (direction.x > 0) {
							PlayAnimation("ShiftRight");
						} else {
							PlayAnimation("ShiftLeft");
						}
					}
					PlayJumpSfx();
				}
			}
		}
		
		// This also catches a shift started in this same call, so one input never both shifts and
		// jumps.
		if (shifting) {
			// you cannot jump if your already shifting!
			return;
		}

		if (direction.y != 0 && !jumping) {
			jumping = true;
			velocity.y = jump;
			
			// The Sharpnado check comes second and overrides wings: 7.5 becomes 11.25 with wings,
			// or 1.875 for a Sharpnado hop.
			if (wings != 0) {
				jumpMultiplier = 1.5f;
			}

			if (sharpnadoJumping) {
				jumpMultiplier = 0.25f;
			}
			
			velocity.y *= jumpMultiplier;
			
			PlayAnimation("JumpUp");
			PlayJumpSfx();
			
			// Takes a snapshot of enabled, living enemies ahead with z greater and within 0.5 in
			// x. The hole scan below uses the same test without the alive check.
			List<Enemy> enemyCandidates = new List<Enemy>();
			
			Enemy[] enemies = ObjectPools.Instance().GetEnemies();
			
			for (int i = 0; i < enemies.Length; i += 1) {
				Enemy enemy = enemies[i];
				if(!enemy.enabled) {
					continue;
				}
				if(enemy.GetDead()) {
					continue;
				}
				if(enemy.transform.position.z <= transform.position.z) {
					continue;
				}
				if(Mathf.Abs(transform.position.x - enemy.transform.position.x) > 0.5f) {
					continue;
				}
				enemyCandidates.Add(enemy);
			}
			
			jumpedEnemyCandidates = enemyCandidates.ToArray();
			
			List<Hole> holeCandidates = new List<Hole>();
			
			Hole[] holes = ObjectPools.Instance().GetHoles();
			
			for (int i = 0; i < holes.Length; i += 1) {
				Hole hole = holes[i];
				if(!hole.enabled) {
					continue;
				}
				if(hole.transform.position.z <= transform.position.z) {
					continue;
				}
				if(Mathf.Abs(transform.position.x - hole.transform.position.x) > 0.5f) {
					continue;
				}
				holeCandidates.Add(hole);
			}
			
			jumpedHoleCandidates = holeCandidates.ToArray();
		}
	}
	
	private void Control () {
		// While dead, movement continues only to finish a fall into a hole.
		if (dead && !targetHole) {
			return;
		}
		
		float speedMultiplier = GetSpeedMultiplier();
		
		if (shifting) {
			// The shift moves 4.5 units per second times the speed multiplier; MoveTowards lands
			// exactly on the target, so the equality test ends the shift.
			float targetLaneX = targetLane * gameplay.GetLaneSpacing();
			Vector3 shiftPosition = transform.localPosition;
			shiftPosition.x = Mathf.MoveTowards(transform.localPosition.x, targetLaneX, Time.deltaTime * 4.50f * speedMultiplier);
			transform.localPosition = shiftPosition;
			if (transform.localPosition.x == targetLaneX) {
				shifting = false;
			}
		}
		
		Vector3 localPosition = transform.localPosition;
		localPosition.y += velocity.y * Time.deltaTime;
		transform.localPosition = localPosition;
		
		float velocityYMultiplier = 1;
		// Wings (1.5) raise gravity by a factor of 1.25, giving 28.125 per second², and cap the
		// fall at -11.25.
		if (jumpMultiplier > 1) {
			velocityYMultiplier = 1 + ((jumpMultiplier - 1) * 0.5f);
		}
		
		velocity.y -= Time.deltaTime * 22.5f * velocityYMultiplier;
		if (velocity.y < -jump * jumpMultiplier) {
			velocity.y = -jump * jumpMultiplier;
		}
		
		// The shadow is shown again every frame; CheckHoles runs afterwards and hides it over a
		// hole, so this order matters.
		if (!dead) {
			shadow.renderer.enabled = true;
		}
		
		// This may set targetHole and call Damage within this frame.
		CheckHoles();
		
		if (!targetHole) {
			if (transform.localPosition.y <= 0) {
				Vector3 groundPosition = transform.localPosition;
				groundPosition.y = 0;
				transform.localPosition = groundPosition;
			}
		}
		
		// Once the hop peaks, the placement animation starts once, aligned to the player's height.
		// The player is then pinned to the placement with zero vertical speed, until the Sharpnado
		// direction leaves 1.
		if (jumping && sharpnadoJumping) {
			if (sharpnado.GetDirection() == 1) {
				if (velocity.y <= 0) {
					if (!sharpnado.GetPlacement().animation.isPlaying) {
						Vector3 placementParentPosition = sharpnado.GetPlacement().transform.parent.position;
						placementParentPosition.y = transform.position.y;
						sharpnado.GetPlacement().transform.parent.position = placementParentPosition;
						sharpnado.GetPlacement().animation.Play();
					}
		
					Vector3 placementPosition = transform.position;
					placementPosition.y = sharpnado.GetPlacement().transform.position.y;
					transform.position = placementPosition;
					velocity.y = 0;
				}
			} else {
				sharpnadoJumping = false;
			}
		}
		
		if (jumping) {
			if (!targetHole) { // if you don't have a target then you are using regular jumping
				if (velocity.y <= 0) { // if your velocity has gone down
					if (!sharpnadoJumping) {
						if (currentAnimation == "JumpUp") {
							PlayAnimation("JumpDown");
						}
					
						if (transform.localPosition.y <= 0.5f) { // and you are close to the ground, play effects
							if (currentAnimation != "JumpLand") {
								PlayAnimation("JumpLand");
								sfxGround.Play();
							}
						}
					}
				}
				
				if (transform.localPosition.y <= 0) { // if you hit the ground, stop jumping
					jumping = false;
					jumpMultiplier = 1;
					
					int i;
					// Only candidates now behind the player and still alive count. Counts are
					// capped at 99999999, and holes skip the alive test.
					for (i = 0; i < jumpedEnemyCandidates.Length; i += 1) {
						Enemy enemy = jumpedEnemyCandidates[i];
						if(enemy.transform.position.z >= transform.position.z) {
							continue;
						}
						if(enemy.GetDead()) {
							continue;
						}
						enemiesJumped += 1;
						if(enemiesJumped > 99999999) {
							enemiesJumped = 99999999;
						}
						Achievements.Instance().CheckEnemiesJumpedTotal(enemiesJumpedTotal + enemiesJumped);
					}
					
					jumpedEnemyCandidates = new Enemy[0];
					
					for (i = 0; i < jumpedHoleCandidates.Length; i += 1) {
						Hole hole = jumpedHoleCandidates[i];
						if(hole.transform.position.z >= transform.position.z) {
							continue;
						}
						holesJumped += 1;
						if(holesJumped > 99999999) {
							holesJumped = 99999999;
						}
						Achievements.Instance().CheckHolesJumpedTotal(holesJumpedTotal + holesJumped);
					}

					jumpedHoleCandidates = new Hole[0];
				}
			}
		}
		
		// Target forward speed is 10 normally, 22.5 while at least 10 boost yards remain, and
		// 16.25 while the Sharpnado is active. velocity.z eases toward it at 15 per second², so
		// going from 10 to 22.5 takes about 0.83 s.
		float targetZBase = 10;
		
		if (boost >= scroller.GetYards() + 10) {
			targetZBase += 12.5f;
		} else if (sharpnado.GetDirection() != 0) {
			targetZBase += 6.25f;
		}

		velocity.z = Mathf.MoveTowards(velocity.z, targetZBase, Time.deltaTime * 15);
		Vector3 forwardPosition = transform.position;
		forwardPosition.z += velocity.z * Time.deltaTime;
		transform.position = forwardPosition;
		
		if (targetHole) {
			Vector2 position = new Vector2(transform.position.x, transform.position.z);
			float radius = capsuleTrigger.radius * capsuleTrigger.transform.localScale.x;
			
			Bounds holeBounds = targetHole.GetBoxCollider().bounds;
			// overlap goes negative once z passes the hole's max z plus the trigger radius; adding
			// it pulls the player back to that line.
			float overlap = holeBounds.max.z - position.y + radius;
			
			if (overlap < 0) {
				Vector3 holePosition = transform.position;
				holePosition.z += overlap;
				transform.position = holePosition;
			}
		}
		
		// A grounded player over a rising Sharpnado gets an automatic jump; the flag set first
		// makes OnInput use the 0.25 multiplier.
		if (!jumping) {
			if (sharpnado.GetDirection() == 1) {
				sharpnadoJumping = true;
				OnInput(new Vector2(0, 1), "relative");
			}
		}
	}
	
	private void Animate () {
		if (dead) {
			return;
		}
		
		if (!jumping) {
			// Returns to Run only after the first Animation component stops, so shift and land
			// clips play out.
			if (!shifting && currentAnimation != "Run" && !animations[0].isPlaying) {
				PlayAnimation("Run");
				sfxRun.Play();
			}
		}
		
		float speedMultiplier = GetSpeedMultiplier();
		
		float percentage;
		// Shadow scale shrinks with height: 0.125 at y 0, 0.0625 at y 2, and 0 at y 4 or above.
		if (transform.position.y >= 4) {
			percentage = 0;
		} else {
			percentage = (4 - transform.position.y) / 4;
		}
		
		float animationSpeed = 1;

		// Shift clips play at the speed multiplier (then times 0.95 in SetAnimationSpeed). Jump
		// clips play at a fixed 1.375, and every other clip at 1.375 times the speed multiplier.
		if (currentAnimation != "ShiftRight" && currentAnimation != "ShiftLeft") {
			animationSpeed *= 1.375f;
		}

		if (currentAnimation != "JumpUp" && currentAnimation != "JumpDown") {
			animationSpeed *= speedMultiplier;
		}

		float shadowX = 0.125f * percentage;
		float shadowZ = 0.125f * percentage;
		Vector3 shadowScale = shadow.transform.localScale;
		shadowScale.x = shadowX;
		shadowScale.z = shadowZ;
		shadow.transform.localScale = shadowScale;
		
		SetAnimationSpeed(currentAnimation, animationSpeed);
		sfxRun.pitch = speedMultiplier;
		
		// newground must have been set through SetNewground before this runs.
		newground.animation[newgroundAnimationLabel].speed = speedMultiplier * 0.75f;
	}
	
	public void Powerups () {
		if (dead) {
			return;
		}

		if (invincible != 0) {
			invincible -= Time.deltaTime;
			if (invincible < 0) {
				invincible = 0;
			}
		}
		
		// Boost is a yard mark, so it clears once the scroller reaches it rather than by counting
		// down.
		if (boost != 0 && scroller.GetYards() >= boost) {
			boost = 0;
		}
		
		if (wings != 0) {
			wings -= Time.deltaTime;
			if (wings < 0) {
				wings = 0;
			}
		}
		
		if (bulletTime != 0) {
			bulletTime -= Time.deltaTime;
			if (bulletTime < 0) {
				bulletTime = 0;
			}
		}
		
		// While invincible, visibility flips every frame to blink the sprite; once invincibility
		// ends it is restored.
		if (invincible != 0) {
			RenderersEnabled(!renderersEnabled);
		} else if (!renderersEnabled) {
			RenderersEnabled(!renderersEnabled);
		}
	}
	
	private void RenderJumbotron () {
		// With no powerup active, the display is cleared once. Otherwise it shows the first active
		// one in the order invincible, wings, bulletTime, boost, rounded up: 2.3 s shows "3  sec".
		if (CanUsePowerup()) {
			if (displayingPowerup) {
				jumbotron.DisplayPowerup(string.Empty);
			}
			displayingPowerup = false;
		} else {
			displayingPowerup = true;
			
			if (invincible != 0) {
				jumbotron.DisplayPowerupValue(Mathf.Ceil(invincible) + "  sec");
			} else if (wings != 0) {
				jumbotron.DisplayPowerupValue(Mathf.Ceil(wings) + "  sec");
			} else if (bulletTime != 0) {
				jumbotron.DisplayPowerupValue(Mathf.Ceil(bulletTime) + "  sec");
			} else if (boost != 0) {
				jumbotron.DisplayPowerupValue(Mathf.Ceil(boost - scroller.GetYards()) + "  yds");
			}
		}
	}
	
	public void Damage (string death, float direction, Enemy enemy) {
		if (dead) {
			return;
		}
		
		// Runs while dead is still false. Powerups then restores visibility, and because
		// CanUsePowerup is now true, RenderJumbotron clears the display.
		ClearPowerups();
		Powerups();
		RenderJumbotron();
		RenderTimer();
		
		jumpedEnemyCandidates = new Enemy[0];
		jumpedHoleCandidates = new Hole[0];
		
		dead = true;
		PlayAnimation(death);
		shadow.renderer.enabled = false;
		
		// Turns the body 90 degrees per unit of direction; -1 faces left.
		if (Mathf.Round(direction) != 0) {
			float angle = transform.eulerAngles.y + (90 * direction);
			Vector3 eulerAngles = transform.eulerAngles;
			eulerAngles.y = angle;
			transform.eulerAngles = eulerAngles;
		}
		
		// Over a hole, velocity is kept so Control carries on the fall.
		if (!targetHole) {
			velocity = new Vector3 (0, 0, 0);
			Vector3 groundPosition = transform.position;
			groundPosition.y = 0;
			transform.position = groundPosition;
		}
		
		jumping = false;
		
		SetAnimationSpeed(currentAnimation, 1);
		newground.animation[newgroundAnimationLabel].speed = 0.75f;
		
		sfxRun.Stop();
		sfxDeath.Play();
		gameplay.sfxAww.Play();
		
		if (enemy) {
			ModifyMoney(enemy.penalty);
		}
		
		// Waits for the length of the default clip on the first Animation component.
		StartCoroutine (OnDie(animations[0].clip.length));
	}
	
	public IEnumerator OnDie (float delay) {
		yield return new WaitForSeconds(delay);
		
		Popups.Instance().Close(string.Empty);
		
		// A nonzero recovery slot offers the recovery popup; otherwise the game ends.
		if (headsUpDisplay.GetRecoverySlot() != 0) {
			Popups.Instance().Open("Popups/PopupRecovery");
		} else {
			gameplay.sfxGameOver.Play();
			gameplay.OnGameOver();
		}
	}
	
	public bool GetDead () {
		return dead;
	}
	
	public int GetMoney () {
		return money;
	}
	
	public int GetBoost () {
		return (int)boost;
	}
	
	public float GetInvincible () {
		return invincible;
	}
	
	public float GetBulletTime () {
		return bulletTime;
	}
	
	public float GetWings () {
		return wings;
	}
	
	public void PlayAnimation (string label) {
		currentAnimation = label;
		for (int i = 0; i < animations.Length; i += 1) {
			Animation animation = animations[i];
			// Restarts the clip from time 0 on every Animation component, each of which needs a
			// clip with this label.
			animation[label].time = 0;
			animation.Play(label);
		}
	}
	
	public void SetAnimationSpeed (string label, float speed) {
		// Any label containing "Shift" is slowed by 5%.
		if (label.Contains("Shift")) {
			 speed *= 0.95f;
		}
		
		for (int i = 0; i < animations.Length; i += 1) {
			Animation animation = animations[i];
			animation[label].speed = speed;
		}
	}
	
	public void RenderersEnabled (bool value) {
		for (int i = 0; i < renderers.Length; i += 1) {
			Renderer renderer = renderers[i];
			renderer.enabled = value;
		}
		renderersEnabled = value;
	}
	
	public void SetBulletTime (float value) {
		bulletTime = value;
		// Zero only clears the timer; nonzero also shows the label and records timerStartValue for
		// the HUD fraction.
		if (value != 0) {
			jumbotron.DisplayPowerup("Timer");
			RenderJumbotron();
			
			timerStartValue = value;
			RenderTimer();
		}
	}
	
	public void SetWings (float value) {
		wings = value;
		if (value != 0) {
			jumbotron.DisplayPowerup("Wings");
			RenderJumbotron();
			
			timerStartValue = value;
			RenderTimer();
		}
	}
	
	public void SetInvincible (float value) {
		invincible = value;
		if (value != 0) {
			// A nonzero value revives a dead player at ground level, facing 0 degrees, running,
			// with the football reset and the hole target cleared.
			if (dead) {
				dead = false;
				shadow.renderer.enabled = true;
				Vector3 groundPosition = transform.position;
				groundPosition.y = 0;
				transform.position = groundPosition;
				Vector3 eulerAngles = transform.eulerAngles;
				eulerAngles.y = 0;
				transform.eulerAngles = eulerAngles;
				
				PlayAnimation("Run");
				
				if (football) {
					football.transform.localPosition = footballDefaultPosition;
					football.transform.localEulerAngles = new Vector3 (0, 0, 0);
				}
				targetHole = null;
			}
			
			jumbotron.DisplayPowerup("Recovery");
			RenderJumbotron();
			
			timerStartValue = value;
			RenderTimer();
		}
	}
	
	public void SetBoost (int value) {
		if (value != 0) {
			// value is in yards: at 250 yards, SetBoost(50) stores 300, so full speed lasts until
			// 290. A value of 100 is labelled Mega Boost.
			boost = scroller.GetYards() + value;
			if (value == 100) {
				jumbotron.DisplayPowerup("Mega Boost");
			} else {
				jumbotron.DisplayPowerup("Boost");
			}
			
			RenderJumbotron();
			
			timerStartValue = value;
			RenderTimer();
		} else {
			boost = value;
		}
	}
	
	public void ModifyMoney (int value) {
		money += value;
		// Money stays within 0..99999999.
		if (money > 99999999) { // this is the max amount allowed
			money = 99999999;
		} else if (money < 0) {
			money = 0;
		}
	}
	
	public bool CanUsePowerup () {
		return (!dead && bulletTime == 0 && invincible == 0 && wings == 0 && boost == 0);
	}
	
	public void ClearPowerups () {
		// The zero setters leave the displays unchanged; Damage refreshes them itself.
		SetInvincible(0);
		SetBulletTime(0);
		SetWings(0);
		SetBoost(0);
	}
	
	private void PlayJumpSfx () {
		sfxRun.Stop();
		
		int random;
		random = 0;
		// Unless forced, Random.Range(0, 3) gives a one-in-three chance of silence.
		if (!forceJumpSounds) {
			random = Random.Range(0, 3);
			if (random == 0) {
				return;
			}
		}
		
		if (randomizeJumpSounds) {
			random = Random.Range(0, 2);
			if (random != 0) {
				sfxJump1.Play();
			} else {
				sfxJump2.Play();
			}
		} else {
			// Without randomizing, ordinary jumps use sfxJump1, while shifts and Sharpnado hops
			// use sfxJump2; OnInput sets jumping before calling this.
			if (jumping && !sharpnadoJumping) {
				sfxJump1.Play();
			} else {
				sfxJump2.Play();
			}
		}
	}
	
	public float GetSpeedMultiplier () {
		// Gives 1 at normal speed and 2.25 at full boost.
		return velocity.z / 10;
	}
	
	public void RenderTimer () {
		float value;
		value = 0;
		
		float percentageTotal = 0;
		// Priority here is invincible, boost, wings, bulletTime. For boost, 50 yards set at 250
		// and read at 275 gives 25/50 = 0.5; with no powerup the fraction is 0.
		if (invincible != 0) {
			percentageTotal = invincible / timerStartValue;
		} else if (boost != 0) {
			value = boost - scroller.GetYards();
			if (value != 0) {
				percentageTotal = value / timerStartValue;
			}
		} else if (wings != 0) {
			percentageTotal = wings / timerStartValue;
		} else if (bulletTime != 0) {
			percentageTotal = bulletTime / timerStartValue;
		}
		
		headsUpDisplay.RenderTimer(percentageTotal);
	}
	
	public void RenderCameraSpecials () {
		if (dead) {
			return;
		}
		
		RenderJumbotron();
		RenderTimer();
	}
	
	public void OnEnemyKilled () {
		enemiesKilled += 1;
		if(enemiesKilled > 99999999) {
			enemiesKilled = 99999999;
		}
		// Checked against the stored total plus this session's count.
		Achievements.Instance().CheckEnemiesKilledTotal(enemiesKilledTotal + enemiesKilled);
	}
	
	public int GetEnemiesJumped () {
		return enemiesJumped;
	}
	
	public int GetEnemiesKilled () {
		return enemiesKilled;
	}
	
	public int GetHolesJumped () {
		return holesJumped;
	}
	
	public void SetSharpnado (float value) {
		// Cancels wings, then hands the duration to the Sharpnado.
		wings = 0;
		sharpnado.SetTime(value);
	}
	
	public Sharpnado GetSharpnado () {
		return sharpnado;
	}
	
	private void CheckHoles () {
		if (dead) {
			return;
		}

		// A fall cannot start while invincible, boosting or while the Sharpnado runs.
		if (invincible != 0) {
			return;
		}

		if (boost != 0) {
			return;
		}

		if (sharpnado.GetTime() != 0) {
			return;
		}
		
		// Airborne over a hole, the shadow is only hidden; a fall starts only at ground level.
		bool enableHoleCollision = transform.localPosition.y <= 0;
	
		Vector2 position = new Vector2(transform.position.x, transform.position.z);
		float radius = capsuleTrigger.radius * capsuleTrigger.transform.localScale.x;
		
		Hole[] holes = ObjectPools.Instance().GetHoles();
		
		for (int i = 0; i < holes.Length; i += 1) {
			Hole hole = holes[i];
			if(!hole.enabled) {
				continue;
			}
			
			Bounds holeBounds = hole.GetBoxCollider().bounds;
			
			// The hole's box is projected onto x/z, so the Rect's y axis holds world z.
			Rect rect = new Rect();
			rect.center = new Vector2(holeBounds.center.x, holeBounds.center.z);
			rect.xMin = holeBounds.min.x;
			rect.xMax = holeBounds.max.x;
			rect.yMin = holeBounds.min.z;
			rect.yMax = holeBounds.max.z;
			
			// The first enabled hole that contains the whole trigger circle is taken.
			if(Math2.IsCircleInsideRectangle(position, radius, rect)) {
				shadow.renderer.enabled = false;
				if(enableHoleCollision) {
					targetHole = hole;
				}
				break;
			}
		}
		
		if (!targetHole) {
			return;
		}
		
		// Because targetHole is set, Damage keeps the current velocity and the fall continues.
		Damage("HitWall", 0, null);
	}
	
	public void ModifyBonusGames (int value) {
		bonusGames += value;
	}
	
	public int GetBonusGames () {
		return bonusGames;
	}
	
	public void SetNewground (GameObject target) {
		// Animate and Damage use this object's animation, so it must be set before play starts.
		newground = target;
	}
}
