/*
 * Registers the Gameplay scene and every prefab a run loads, after first setting which physics
 * layers the sharpnado's layer ignores. Each builder makes a GameObject tree through the Build
 * helpers, adds the game component and fills its fields. Sounds go through Sounds, which creates
 * named audio children, and Sound, which fetches them back by the same names. Loops register many
 * paths at once from small tables, so the loop value each lambda captures decides the name, type
 * or value it builds with. Popups reuse Popup, Menus.Choice and Screens.TypingPopup.
 */
using UnityEngine;
using static Runner.Build;

namespace Runner
{
	/// <summary>
	/// Stand-ins of the Gameplay scene and of what a run loads: the runner, the sharpnado, enemies, holes,
	/// power-ups, level tiles, terrain, props, weather and the popups of a run. Layers: 8 EnemyCollider,
	/// 9 PowerupCollider, 10 the sharpnado's trigger, which meets enemies only.
	/// </summary>
	public static class Run
	{
		private const int EnemyLayer = 8, PowerupLayer = 9, SharpnadoLayer = 10;
		public static readonly string[] Characters = { "Runningback", "Quarterback" };

		public static void Register()
		{
			// Turns off SharpnadoLayer against layer 0, PowerupLayer and itself. EnemyLayer is
			// left on, so of the layers this file sets, only enemy colliders still meet the
			// sharpnado's trigger.
			foreach (var layer in new[] { 0, PowerupLayer, SharpnadoLayer }) Physics.IgnoreLayerCollision(SharpnadoLayer, layer, true);
			Host.RegisterScene("Gameplay", GameplayScene);
			// name is the foreach variable, fresh on each pass, so each lambda builds its own
			// character.
			foreach (var name in Characters) Host.RegisterPrefab("Player/Characters/" + name, () => Runner(name));
			Host.RegisterPrefab("Player/Sharpnado", SharpnadoPrefab);
			foreach (var (name, type) in new[] { ("Stationary", EnemyType.stationary), ("Running", EnemyType.running), ("Diving", EnemyType.diving) })
				Host.RegisterPrefab("Enemies/" + name, () => EnemyPrefab(name, type));
			foreach (var side in new[] { "standard", "left", "center", "right" }) Host.RegisterPrefab("Holes/Hole_" + side, () => HolePrefab("Hole_" + side));
			// Coin and GiftCard share PowerupType.Money and differ only in value, 1 against 100;
			// each value goes unchanged into Powerup.value.
			foreach (var (name, type, value) in new[] {
				("Coin", PowerupType.Money, 1f), ("GiftCard", PowerupType.Money, 100f), ("Boost", PowerupType.Boost, 50f), ("MegaBoost", PowerupType.MegaBoost, 100f),
				("Timer", PowerupType.Timer, 5f), ("Wings", PowerupType.Wings, 8f), ("Recovery", PowerupType.Recovery, 3f),
				("Sharpnado", PowerupType.Sharpnado, 10f), ("BonusGame", PowerupType.BonusGame, 1f) })
				Host.RegisterPrefab("Powerups/" + name, () => PowerupPrefab(name, type, value));
			// Both levels get Tile_1 to Tile_3 and a Terrain; only NewYork also gets the props
			// registered below.
			foreach (var level in new[] { "Field", "NewYork" })
			{
				for (int id = 1; id <= 3; id++)
				{
					// The for counter is one variable shared by the whole loop, so the lambda must
					// capture this copy. Capturing id instead would give all three tile builders
					// the 4 it holds once the loop ends.
					int tile = id;
					Host.RegisterPrefab("Levels/" + level + "/Tile_" + tile, () => TilePrefab("Tile_" + tile));
				}
				Host.RegisterPrefab("Levels/" + level + "/Terrain", () =>
				{
					var terrain = Obj("Terrain");
					Quad("Strip", terrain, 0, 0, 6, 1).Clips(("PlayingField 5 Strip", 1));
					return terrain;
				});
			}
			for (int i = 1; i <= 5; i++)
			{
				// name is declared inside the loop body, so each of the five prop builders keeps
				// its own g_tile number.
				string name = "g_tile" + i;
				Host.RegisterPrefab("Levels/NewYork/Props/" + name, () =>
				{
					var prop = Obj(name, null, 4);
					prop.Add<Prop>();
					Quad("Building", prop, 0, 2, 2, 4);
					return prop;
				});
			}
			Host.RegisterPrefab("Weather/Snow", () => { var snow = Obj("Snow"); snow.Add<ParticleSystem>(); return snow; });
			// Both this and PopupPaused use PopupPaused as their component; only the name and slot
			// differ.
			Host.RegisterPrefab("Popups/PopupInstructions", () => Paused<PopupPaused>("PopupInstructions", 7));
			Host.RegisterPrefab("Popups/PopupPaused", () => Paused<PopupPaused>("PopupPaused", 8));
			// Reuses the menus' Choice, so BtnUseRecovery sits at y 200 and BtnSaveIt at 50.
			Host.RegisterPrefab("Popups/PopupRecovery", () => Menus.Choice<PopupRecovery>("PopupRecovery", 9, "BtnUseRecovery", "BtnSaveIt"));
			// Built straight through Root with the Popup tag, not through Popup, and it gets no
			// buttons.
			Host.RegisterPrefab("Popups/PopupConnecting", () => Root<PopupConnecting>("PopupConnecting", "Popup", 5000 * 11, 20));
			Host.RegisterPrefab("Popups/PopupBonusGame", BonusGamePrefab);
			// The content object that TypingPopup hands back is discarded.
			Host.RegisterPrefab("Popups/PopupEnterName", () => Screens.TypingPopup<PopupEnterName>("PopupEnterName", 12, out _));
			Host.RegisterPrefab("Popups/PopupGameOver", GameOverPrefab);
		}

		/// <summary>
		/// Puts one audio child per name under a new Sounds object; Sound later looks them up by
		/// the same names, so both calls must use the same spelling.
		/// </summary>
		private static GameObject Sounds(GameObject parent, params string[] names)
		{
			var container = Obj("Sounds", parent);
			foreach (var name in names) Audio(name, container);
			return container;
		}

		/// <summary>
		/// A name never passed to Sounds has no child here to find.
		/// </summary>
		private static AudioSource Sound(GameObject container, string name) => container.transform.Find(name).GetComponent<AudioSource>();

		private static void GameplayScene()
		{
			var root = Obj("Gameplay").Tagged("Scene");
			var gameplay = root.Add<Gameplay>();
			// Sounds makes the four children, and the next line wires each field to the child of
			// the same name.
			var sounds = Sounds(root, "sfxAww", "sfxCheer", "sfxGameOver", "sfxGameStart");
			(gameplay.sfxAww, gameplay.sfxCheer, gameplay.sfxGameOver, gameplay.sfxGameStart) = (Sound(sounds, "sfxAww"), Sound(sounds, "sfxCheer"), Sound(sounds, "sfxGameOver"), Sound(sounds, "sfxGameStart"));
			// music goes into the same container through Audio directly, with the extra Music
			// argument.
			gameplay.music = Audio("music", sounds, "Music");

			// Preloader has no parent, so it is a root object beside Gameplay rather than under
			// it.
			var preloader = Obj("Preloader");
			preloader.Add<Preloader>();
			preloader.Add<Assets>();
			preloader.Add<Database>();

			var scroller = Obj("Scroller", root);
			scroller.Add<Scroller>();
			// The scroller's kinematic body is the nearest Rigidbody up the parent chain of the
			// zone triggers below, which is how the stub's Collider.attachedRigidbody resolves
			// them.
			scroller.Add<Rigidbody>().isKinematic = true;
			// The camera sits 4 up and 7 back from the scroller, and the next line tilts it 15
			// degrees about x.
			var camera = Obj("Main Camera", scroller, 0, 4, -7).Tagged("MainCamera");
			camera.transform.localEulerAngles = new Vector3(15, 0, 0);
			camera.Add<Camera>();
			camera.Add<PlayerCamera>();
			// Both terrain cameras are children of the main camera, with depth -1.
			foreach (var name in new[] { "Terrain Camera", "Terrain2 Camera" }) Obj(name, camera).Add<Camera>().depth = -1;
			// Each zone's center z is the midpoint of from and to, and its length is their
			// difference. Zone1, 12 to 40, gives z 26 and length 28; Zone2 gives 11 and 14; Mask,
			// -12 to 400, gives 194 and 412. All are 20 wide and 4 high at y 1.
			foreach (var (name, from, to) in new[] { ("Zone1", 12f, 40f), ("Zone2", 4f, 18f), ("Mask", -12f, 400f) })
			{
				var zone = Obj(name, scroller, 0, 1, (from + to) / 2).Add<BoxCollider>();
				zone.size = new Vector3(20, 4, to - from);
				zone.isTrigger = true;
			}

			// Stadium, HUD, gamepad and jumbotron are root objects at x -20000, 20000, 30000 and
			// 40000, and each gets its own Cam.
			var stadium = Obj("Stadium", null, -20000);
			Quad("Sprite", stadium, 0, 0, 768, 400);
			Cam("Camera", stadium, -2);

			var hud = Obj("HeadsUpDisplay", null, 20000);
			hud.Add<HeadsUpDisplay>();
			Cam("Camera", hud, 2);
			var yards = Obj("Yards", hud, -200, 520);
			Label("TxtYards", yards);
			// Each HUD number has a shadow label offset 2 right and 2 down.
			Label("TxtYardsShadow", yards, 2, -2);
			var coins = Obj("Coins", hud, 200, 520);
			Label("TxtCoins", coins);
			Label("TxtCoinsShadow", coins, 2, -2);
			Quad("Coin", coins, -80, 0, 40, 40);
			// The timer icon and the yards alert start with their renderers off.
			Quad("Timer", hud, 0, 0, 40, 40).GetComponent<Renderer>().enabled = false;
			Label("TxtYardsAlert", hud, -200, 450).GetComponent<Renderer>().enabled = false;
			// This uses the same three-slot x positions as the gamepad's touch areas below, so
			// each icon lines up with its touch area.
			SlotRow(Obj("Slots", hud, 0, -500), false);

			var gamepad = Obj("Gamepad", null, 30000);
			gamepad.Add<Gamepad>();
			gamepad.Add<GamepadExtended>();
			Cam("Camera", gamepad, 3);
			var stick = Obj("TouchStick", gamepad, -250, -380);
			// The stick's collider radius of 96 is larger than its 80 by 80 sprite.
			stick.Add<SphereCollider>().radius = 96;
			Quad("Sprite", stick, 0, 0, 80, 80);
			SlotRow(Obj("Slots", gamepad, 0, -500), true);
			Tappable("BtnPause", gamepad, 300, 500, 90, 90);
			Tappable("BtnA", gamepad, 250, -380, 120, 120);
			Tappable("BtnCycleControls", gamepad, -300, 500, 90, 90);

			var jumbotron = Obj("Jumbotron", null, 40000);
			// The milestone sound is created under the jumbotron and assigned to the component in
			// the same statement.
			jumbotron.Add<Jumbotron>().sfxMilestone = Audio("sfxMilestone", jumbotron);
			var screen = Obj("Obj", jumbotron, 0, 400);
			Quad("Plane", screen, 0, 0, 400, 150);
			// The spritesheet and text start hidden over the plain screen quad.
			Quad("Spritesheet", screen, 0, 0, 400, 150).GetComponent<Renderer>().enabled = false;
			Label("TxtJumbotron", screen).GetComponent<Renderer>().enabled = false;
			Cam("Camera", jumbotron, 1);
		}

		/// <summary>The three power-up slots: the HUD's backgrounds and icons, or the gamepad's touch areas.</summary>
		private static void SlotRow(GameObject slots, bool touch)
		{
			// Slots sit at x -220 + 110i for i 1 to 3, that is -110, 0 and 110. The touch row
			// returns early; the HUD row repeats the same x positions in both Backgrounds and
			// Powerups.
			if (touch)
			{
				for (int i = 1; i <= 3; i++) Tappable(i.ToString(), slots, -220 + 110 * i, 0, 100, 100);
				return;
			}
			foreach (var group in new[] { "Backgrounds", "Powerups" })
			{
				var parent = Obj(group, slots);
				for (int i = 1; i <= 3; i++) Quad(i.ToString(), parent, -220 + 110 * i, 0, 86, 86);
			}
		}

		private static GameObject Runner(string name)
		{
			// Tagged Player; its Rigidbody is left non-kinematic, unlike the kinematic bodies of
			// the scroller, sharpnado, enemies, holes and power-ups.
			var runner = Obj(name).Tagged("Player");
			var player = runner.Add<Player>();
			runner.Add<Rigidbody>();
			Quad("Sprite", runner, 0, 1, 1, 2).Clips(("Run", 1), ("ShiftLeft", 0.25f), ("ShiftRight", 0.25f), ("JumpUp", 0.3f), ("JumpDown", 0.3f),
				("JumpLand", 0.2f), ("HitWall", 1), ("Trip", 1));
			// Collider and Trigger are the same capsule: center y 1, radius 0.3, height 1.2 along
			// local y. The solid one collides, while the trigger one carries PlayerTrigger.
			var body = Obj("Collider", runner).Add<CapsuleCollider>();
			body.center = new Vector3(0, 1, 0);
			body.radius = 0.3f;
			body.height = 1.2f;
			var trigger = Obj("Trigger", runner).Add<CapsuleCollider>();
			trigger.center = new Vector3(0, 1, 0);
			trigger.radius = 0.3f;
			trigger.height = 1.2f;
			trigger.isTrigger = true;
			trigger.gameObject.Add<PlayerTrigger>();
			Quad("Shadow", runner);
			var sounds = Sounds(runner, "sfxDeath", "sfxGround", "sfxJump1", "sfxJump2", "sfxRun");
			(player.sfxDeath, player.sfxGround, player.sfxJump1, player.sfxJump2, player.sfxRun) =
				(Sound(sounds, "sfxDeath"), Sound(sounds, "sfxGround"), Sound(sounds, "sfxJump1"), Sound(sounds, "sfxJump2"), Sound(sounds, "sfxRun"));
			return runner;
		}

		private static GameObject SharpnadoPrefab()
		{
			var root = Obj("Sharpnado");
			// The layer goes on the root, which holds the trigger collider, so the layer rules set
			// in Register apply to it.
			root.layer = SharpnadoLayer;
			var sharpnado = root.Add<Sharpnado>();
			root.Add<Rigidbody>().isKinematic = true;
			var trigger = root.Add<SphereCollider>();
			// The sphere is moved 1.5 forward, so with radius 1.5 it reaches from z 0 to z 3 at y
			// 1.
			trigger.center = new Vector3(0, 1, 1.5f);
			trigger.radius = 1.5f;
			trigger.isTrigger = true;
			Quad("Sharpnado", root, 0, 1, 2, 2);
			Obj("float", Obj("Placement", root)).Clips(("Take 001", 2));
			sharpnado.sfxLoop = Sound(Sounds(root, "sfxLoop"), "sfxLoop");
			return root;
		}

		private static GameObject EnemyPrefab(string name, EnemyType type)
		{
			var root = Obj(name);
			var enemy = root.Add<Enemy>();
			enemy.type = type;
			root.Add<Rigidbody>().isKinematic = true;
			root.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
			Quad("Sprite", root, 0, 1, 1, 2).Clips(("StanceTwoJump", 0.5f), ("StanceOneJump", 0.5f), ("Charge", 0.5f), ("Tackle", 0.6f), ("Loop", 0.5f), ("Take 001", 0.5f));
			// Only this child gets EnemyLayer, not the root; its SphereCollider keeps the stub's
			// default radius of 0.5.
			var collider = Obj("Collider", root, 0, 1.25f);
			collider.layer = EnemyLayer;
			collider.Add<SphereCollider>();
			Quad("Shadow", root);
			var sounds = Sounds(root, "sfxDeath", "sfxAction");
			(enemy.sfxDeath, enemy.sfxAction) = (Sound(sounds, "sfxDeath"), Sound(sounds, "sfxAction"));
			return root;
		}

		private static GameObject HolePrefab(string name)
		{
			var root = Obj(name);
			var hole = root.Add<Hole>();
			root.Add<Rigidbody>().isKinematic = true;
			// The collider's 1.8 by 3.75 footprint matches one ground slot of TilePrefab.
			Obj("Collider", root).Add<BoxCollider>().size = new Vector3(1.8f, 0.5f, 3.75f);
			Quad("top", root, 0, 0, 1.8f, 3.75f).Clips(("Take 001", 0.5f));
			Quad("frame", root, 0, 0, 1.8f, 3.75f);
			Quad("hole", root);
			hole.sfxAction = Sound(Sounds(root, "sfxAction"), "sfxAction");
			return root;
		}

		private static GameObject PowerupPrefab(string name, PowerupType type, float value)
		{
			var root = Obj(name);
			var powerup = root.Add<Powerup>();
			(powerup.type, powerup.value) = (type, value);
			root.Add<Rigidbody>().isKinematic = true;
			powerup.sprite = Quad("Sprite", root, 0, 1, 0.6f, 0.6f);
			// As with enemies, only the collider child gets the layer, here PowerupLayer, which
			// Register keeps apart from the sharpnado's layer.
			var collider = Obj("Collider", root, 0, 1);
			collider.layer = PowerupLayer;
			collider.Add<SphereCollider>();
			powerup.sfxCollect = Sound(Sounds(root, "sfxCollect"), "sfxCollect");
			return root;
		}

		/// <summary>A level tile, 150 units long; Center/&lt;section&gt;/_&lt;column&gt;_&lt;row&gt; are the ground slots holes replace.</summary>
		private static GameObject TilePrefab(string name)
		{
			var tile = Obj(name);
			tile.Add<Tile>();
			var center = Obj("Center", tile);
			// Two sections at z 40 and 80, each a 5 by 8 grid, so a tile holds 80 slots.
			for (int section = 0; section < 2; section++)
			{
				var slots = Obj(section.ToString(), center, 0, 0, 40 + 40 * section);
				for (int column = 0; column <= 4; column++)
					for (int row = 0; row < 8; row++)
					{
						// Columns are 1.8 apart around the middle, from x -3.6 to 3.6, and rows
						// are 3.75 apart from z 0 to 26.25. For example, _4_7 in section 1 sits at
						// x 3.6, z 26.25 inside a section placed at z 80.
						var slot = Obj("_" + column + "_" + row, slots, (column - 2) * 1.8f, 0, row * 3.75f);
						slot.transform.localScale = new Vector3(1.8f, 0.1f, 3.75f);
						slot.Add<Renderer>();
					}
			}
			return tile;
		}

		/// <summary>A popup that holds the game until closed: BtnClose and BtnHome under the root (PopupPaused's layout).</summary>
		private static GameObject Paused<T>(string name, int slot) where T : Component
		{
			var root = Popup<T>(name, slot, out _);
			Button("BtnClose", root, 0, 100, "Popup");
			Button("BtnHome", root, 0, -100, "Popup");
			return root;
		}

		private static GameObject BonusGamePrefab()
		{
			var root = Popup<PopupBonusGame>("PopupBonusGame", 10, out var content);
			// Helmets stand at x -250, 0 and 250, each passing its number, 1 to 3, as an extra
			// argument with OnClickHelmet.
			for (int i = 1; i <= 3; i++) Button("Helmet" + i, content, -250 + 250 * (i - 1), 100, "Popup", "OnClickHelmet", i.ToString());
			Label("TxtValue", content, 0, 250);
			Label("TxtAttempts", content, 0, 400);
			// Background is a button sending Reset; its box is widened to 768 by 1152 and moved to
			// z 50, so it spans the whole popup area.
			var background = Button("Background", content, 0, 0, "Popup", "Reset");
			background.GetComponent<BoxCollider>().size = new Vector3(768, 1152, 1);
			background.transform.localPosition = new Vector3(0, 0, 50);
			Quad("TapToContinue", content, 0, -300, 300, 60);
			return root;
		}

		private static GameObject GameOverPrefab()
		{
			var root = Popup<PopupGameOver>("PopupGameOver", 13, out var content);
			// BtnHome hangs from the root, not from content, at the bottom left.
			Button("BtnHome", root, -270, -500, "Popup");
			Label("TxtYards", content, 0, 350);
			Label("TxtCoins", content, 0, 280);
			Button("BtnReplay", content, 0, 150, "Popup");
			Button("BtnTopScores", content, -200, 30, "Popup");
			Button("BtnBuyPowerup", content, 200, 30, "Popup");
			Button("BtnFacebook", content, -200, -90, "Popup", "OnClickSocialMedia");
			Button("BtnTwitter", content, 200, -90, "Popup", "OnClickSocialMedia");
			// The disclaimer group sits 250 below the content's center, and both of its buttons
			// call OnClickContest.
			var disclaimer = Obj("Disclaimer", content, 0, -250);
			Quad("Disclaimer", disclaimer, 0, -100, 600, 60);
			Button("BtnEnter", disclaimer, -150, 0, "Popup", "OnClickContest");
			Button("BtnTermsAndConditions", disclaimer, 150, 0, "Popup", "OnClickContest");
			return root;
		}
	}
}
