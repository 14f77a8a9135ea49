/*
 * Draws the in-game overlay. Awake finds its text, icon and camera children and shifts them
 * vertically by the cropped screen amount: Slots, Yards and the alert by one sign, and Coins by
 * the opposite sign. Update polls the gamepad for pause and newly pressed slot buttons and
 * animates the floating yards alert. LateUpdate refreshes the yard and coin counters unless the
 * game is paused. Powerup slots live in PlayerPrefs as "Slot_N" strings. Using a slot pulls the
 * powerup from the object pool, force-collects it on the player, clears the slot and redraws the
 * icons.
 */
using UnityEngine;

[System.Serializable]
public class HeadsUpDisplay : MonoBehaviour {

	private TextMesh txtYards;
	private TextMesh txtYardsShadow;
	private TextMesh txtCoins;
	private TextMesh txtCoinsShadow;
	private GameObject coin;
	private Gameplay gameplay;
	private Scroller scroller;
	private Gamepad gamepad;
	private Preloader preloader;
	/// <summary>
	/// Button states from the previous frame, used to detect a fresh press.
	/// </summary>
	private bool s1;
	private bool s2;
	private bool s3;
	private TextMesh txtYardsAlert;
	private GameObject timer;
	private Camera cam;

	public HeadsUpDisplay() {
	}

	public void Awake() {
		gameplay = (Gameplay)GameObject.FindWithTag("Scene").GetComponent(typeof(Gameplay));
		scroller = (Scroller)GameObject.Find("Scroller").GetComponent(typeof(Scroller));
		gamepad = (Gamepad)GameObject.Find("Gamepad").GetComponent(typeof(Gamepad));
		preloader = (Preloader)GameObject.Find("Preloader").GetComponent(typeof(Preloader));
		float relMove = -SingleTouch.Instance().GetCroppedPixels2();
		Transform yards = transform.Find("Yards");
		txtYards = (TextMesh)yards.Find("TxtYards").gameObject.GetComponent(typeof(TextMesh));
		txtYardsShadow = (TextMesh)yards.Find("TxtYardsShadow").gameObject.GetComponent(typeof(TextMesh));
		Transform coins = transform.Find("Coins");
		txtCoins = (TextMesh)coins.Find("TxtCoins").gameObject.GetComponent(typeof(TextMesh));
		txtCoinsShadow = (TextMesh)coins.Find("TxtCoinsShadow").gameObject.GetComponent(typeof(TextMesh));
		coin = coins.Find("Coin").gameObject;
		timer = transform.Find("Timer").gameObject;
		cam = (Camera)transform.Find("Camera").gameObject.GetComponent(typeof(Camera));
		float newPosition = transform.Find("Slots").position.y - relMove;
		Vector3 v = transform.Find("Slots").position;
		v.y = newPosition;
		transform.Find("Slots").position = v;
		newPosition = yards.position.y - relMove;
		Vector3 v2 = yards.position;
		v2.y = newPosition;
		yards.position = v2;
		newPosition = coins.position.y + relMove;
		Vector3 v3 = coins.position;
		v3.y = newPosition;
		coins.position = v3;
		txtYardsAlert = (TextMesh)transform.Find("TxtYardsAlert").GetComponent(typeof(TextMesh));
		newPosition = txtYardsAlert.transform.position.y - relMove;
		Vector3 v4 = txtYardsAlert.transform.position;
		v4.y = newPosition;
		txtYardsAlert.transform.position = v4;
	}

	public void Start () {
		RenderYards();
		RenderCoins();
		RenderPowerups();
	}

	public void Update () {
		if (gamepad.p) Popups.Instance().Open("Popups/PopupPaused");
		// Fires only on the frame a button goes from up to down, so holding it uses one powerup.
		if (gamepad.s1 && !s1) UsePowerup(1);
		if (gamepad.s2 && !s2) UsePowerup(2);
		if (gamepad.s3 && !s3) UsePowerup(3);
		s1 = gamepad.s1;
		s2 = gamepad.s2;
		s3 = gamepad.s3;
		if (txtYardsAlert.renderer.enabled) {
			// The alert rises 150 units per second while alpha drops 1.5 per second, so from full
			// alpha it fades out in about 0.67 seconds.
			float newY = txtYardsAlert.transform.localPosition.y + Time.deltaTime * 150;
			Vector3 v4 = txtYardsAlert.transform.localPosition;
			v4.y = newY;
			txtYardsAlert.transform.localPosition = v4;
			float newA = txtYardsAlert.renderer.material.color.a - Time.deltaTime * 1.5f;
			Color v = txtYardsAlert.renderer.material.color;
			v.a = newA;
			txtYardsAlert.renderer.material.color = v;
			// Clamping alpha and disabling the renderer stops this block until RenderYardsAlert
			// enables it again.
			if (txtYardsAlert.renderer.material.color.a <= 0) {
				int newAlpha = 0;
				Color c4 = txtYardsAlert.renderer.material.color;
				c4.a = newAlpha;
				txtYardsAlert.renderer.material.color = c4;
				txtYardsAlert.renderer.enabled = false;
			}
		}
	}

	public void LateUpdate () {
		// A time scale of zero means paused, so the counters and coin spin stay frozen.
		if (Time.timeScale == 0) return;
		RenderYards();
		RenderCoins();
	}

	private void RenderCoins() {
		// Spins the coin icon 200 degrees per second.
		float newY = coin.transform.localEulerAngles.y + Time.deltaTime * 200;
		Vector3 v = coin.transform.localEulerAngles;
		v.y = newY;
		coin.transform.localEulerAngles = v;
		Player player = gameplay.GetPlayer();
		if (!player) return;
		txtCoins.text = Math2.GetIntFormatted(player.GetMoney());
		txtCoinsShadow.text = txtCoins.text;
	}

	private void RenderYards() {
		txtYards.text = Math2.GetIntFormatted((int)scroller.GetYards()) + "  yds";
		txtYardsShadow.text = txtYards.text;
	}

	private void RenderPowerups() {
		int slots = PlayerPrefs.GetInt("Slots");
		string powerup;
		Transform t;
		Transform grid = transform.Find("Slots");

		// Background
		t = grid.Find("Backgrounds");
		foreach (Transform child in t) {
			// Background children are named by slot number. With Slots set to 2, children "1" and
			// "2" are opaque and "3" is drawn at 0.15 alpha. A non-numeric name would make
			// int.Parse throw.
			if (int.Parse(child.gameObject.name) <= slots) {
				int newAlpha = 1;
				Color c = child.gameObject.renderer.material.color;
				c.a = newAlpha;
				child.gameObject.renderer.material.color = c;
			}
			else {
				float newAlpha = 0.15f;
				Color c2 = child.gameObject.renderer.material.color;
				c2.a = newAlpha;
				child.gameObject.renderer.material.color = c2;
			}
		}

		// Powerups
		t = grid.Find("Powerups");
		foreach (Transform child in t) {
			powerup = PlayerPrefs.GetString("Slot_" + child.gameObject.name);
			if (!string.IsNullOrEmpty(powerup) && powerup.Length != 0) {
				child.gameObject.renderer.enabled = true;
				// The lowercased slot value names the texture, so "Slot_N" holding X loads
				// Powerups/Images/slot_x.
				Texture2D image = (Texture2D)Resources.Load("Powerups/Images/slot_"+powerup.ToLower(), typeof(Texture2D));
				child.gameObject.renderer.material.mainTexture = image;
				// scale icon
					float scale = 1;
					Vector2 size = new Vector2(image.width, image.height);
					float targetWidth = 86;
					// Only wider icons shrink: a 172x100 image scales by 0.5 to 86x50, while
					// narrower images keep their pixel size as the quad scale.
					if (size.x > targetWidth) scale = targetWidth / size.x;
					child.localScale = new Vector3(size.x * scale, size.y * scale, 1);
			}
			else child.gameObject.renderer.enabled = false;
		}
	}

	public void UsePowerup(int slot) {
		if (gameplay.GetPlayer().GetDead()) return;
		string powerup = PlayerPrefs.GetString("Slot_" + slot);
		if (string.IsNullOrEmpty(powerup) || powerup.Length == 0) return;
		// Recovery cannot be triggered from a slot button; it is spent only through UseRecovery.
		if (powerup == "Recovery") return;
		Behaviour powerupObject = ObjectPools.Instance().GetGameObjectByPath("Powerups/" + powerup);
		powerupObject.enabled = true;
		(powerupObject as Powerup).ForceCollect(gameplay.GetPlayer());
		PlayerPrefs.SetString("Slot_" + slot, string.Empty);
		RenderPowerups();
	}

	public void UseRecovery () {
		int slot = GetRecoverySlot();
		string powerup = PlayerPrefs.GetString("Slot_" + slot);
		Behaviour powerupObject = ObjectPools.Instance().GetGameObjectByPath("Powerups/" + powerup);
		powerupObject.enabled = true;
		(powerupObject as Powerup).ForceCollect(gameplay.GetPlayer());
		PlayerPrefs.SetString("Slot_" + slot, string.Empty);
		RenderPowerups();
	}

	public int GetRecoverySlot () {
		string powerup;
		int slots = PlayerPrefs.GetInt("Slots");
		int r = 0;
		// Searches from the highest slot down and stops at the first Recovery. With 3 slots and
		// Recovery in 1 and 3, it returns 3. The result is 0 when none is found.
		for (int i = slots; i > 0 && r == 0; i--) {
			powerup = PlayerPrefs.GetString("Slot_" + i);
			if (!string.IsNullOrEmpty(powerup) && powerup == "Recovery") {
				r = i;
			}
		}
		return r;
	}

	public void RenderYardsAlert (int value) {
		txtYardsAlert.text = Math2.GetIntFormatted(value) + "  yds";
		// The alert restarts at the yards counter's height and full alpha, and Update then floats
		// it up.
		float newY = txtYards.transform.position.y;
		Vector3 v = txtYardsAlert.transform.position;
		v.y = newY;
		txtYardsAlert.transform.position = v;
		int newA = 1;
		Color c = txtYardsAlert.renderer.material.color;
		c.a = newA;
		txtYardsAlert.renderer.material.color = c;
		txtYardsAlert.renderer.enabled = true;
	}

	public void RenderTimer(float percent) {
		if (percent == 0) timer.renderer.enabled = false;	
		else {
			if (!timer.renderer.enabled) timer.renderer.enabled = true;
			// The timer texture is an 8-frame strip, each frame 0.125 wide. A percent of 0.3 gives
			// ceil(2.4) - 1 = 2, an offset of 0.25; a percent of 1 gives frame 7, an offset of
			// 0.875.
			float spriteNumber = Mathf.Ceil(percent * 8) - 1;
			float newX = spriteNumber * 0.125f;
			Vector2 v = timer.renderer.material.mainTextureOffset;
			v.x = newX;
			timer.renderer.material.mainTextureOffset = v;
			Vector3 pos3d, pos2d, v3;
			// A point above the player is projected to the screen through the main camera, then
			// back through the HUD camera. This keeps the timer over the player while it keeps its
			// own depth.
			pos3d = gameplay.GetPlayer().transform.position;
			pos3d.x = pos3d.x - 0.5f;
			pos3d.y = pos3d.y + 2.425f;
			pos2d = Camera.main.WorldToScreenPoint(pos3d);
			v3 = cam.ScreenToWorldPoint(pos2d);
			timer.transform.position = new Vector3(v3.x, v3.y, timer.transform.position.z);
		}
	}
}
