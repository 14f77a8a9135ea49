/*
 * Runs a modal popup where the player types initials and submits a global score. Awake pauses the
 * game, finds children by name and parks the panel off-screen. Each frame, Animate slides the
 * panel in, eases it toward cameraTarget while editing, blinks the cursor and toggles the submit
 * and close buttons. OnClick, OnClickInput and OnGUI share selected, closing, currentInput and
 * showingKeyboard. A close or submit slides the panel up and then reports the popup's name to
 * Leaderboards.
 */
using UnityEngine;

#pragma warning disable 109

[System.Serializable]
public class PopupEnterName : MonoBehaviour
{
	float currentTime = -1F;
	float deltaTime;
	private new Camera camera;
	private GameObject content;
	private GameObject tint;
	private bool closing;
	/// <summary>
	/// Empty means no closing action has been chosen. Once it is set, OnClick ignores every further
	/// click and AnimateExit is allowed to run.
	/// </summary>
	private string selected = string.Empty;
	private bool entered;
	private bool exited;
	
	private TouchButtonSpriteSheet btnClose;
	private TouchButtonSpriteSheet btnSubmit;
	private TextMesh txtPlayer;
	private TouchButtonSpriteSheet btnPlayer;
	
	private string defaultPlayer = "YOUR INITIALS";
	
	private int maxCharacters = 3;
	private TextMesh currentInput;
	private string currentInputText = string.Empty;
	/// <summary>
	/// Vertical position the entered panel eases toward: 0 normally, and 200 while editing on
	/// mobile.
	/// </summary>
	private float cameraTarget;
	private GameObject cursor;
	private float cursorBlinkTime;
	private bool showingKeyboard;
	/// <summary>
	/// How far Awake raises the panel above its layout position, so it starts off-screen and slides
	/// down.
	/// </summary>
	private float bound = 2048;
	private GameObject blocker;
	private string previousText = string.Empty;
	private WWW www;
	
	public virtual void Awake()
	{
		Startup.Init();
		Time.timeScale = 0;
		// Keeps only the part before "(", so "PopupEnterName(Clone)" becomes "PopupEnterName".
		// OnExit reports this name.
		gameObject.name = gameObject.name.Split("("[0])[0];
		
		foreach (Transform child in transform)
		{
			switch (child.gameObject.name)
			{
			case "Content":
				content = child.gameObject;
				child.localPosition = new Vector3(child.localPosition.x, child.localPosition.y + bound, child.localPosition.z);
				break;
				
			case "Tint":
				tint = child.gameObject;
				break;
				
			case "Camera":
				camera = (Camera)child.gameObject.GetComponent(typeof(Camera));
				break;
				
			case "Blocker":
				blocker = child.gameObject;
				break;
			}
		}
		
		foreach (Transform child in content.transform)
		{
			switch (child.gameObject.name)
			{
			case "BtnClose":
				btnClose = (TouchButtonSpriteSheet)child.gameObject.GetComponent(typeof(TouchButtonSpriteSheet));
				break;
			
			case "TxtPlayer":
				txtPlayer = (TextMesh)child.gameObject.GetComponent(typeof(TextMesh));
				break;
				
			case "Cursor":
				cursor = child.gameObject;
				break;
				
			case "BtnSubmit":
				btnSubmit = (TouchButtonSpriteSheet)child.gameObject.GetComponent(typeof(TouchButtonSpriteSheet));
				break;
				
			case "BtnPlayer":
				btnPlayer = (TouchButtonSpriteSheet)child.gameObject.GetComponent(typeof(TouchButtonSpriteSheet));
				break;
			}
		}
		
		// Must follow both lookups, because it touches cursor, txtPlayer and blocker. It also puts
		// the placeholder into an empty name field.
		ResetInputPosition();
	}

	public virtual void Start()
	{
		
	}

	public virtual void Update()
	{
		Animate();
	}
	
	public virtual void OnClick(string target)
	{
		if (selected.Length != 0) return;
		
		switch(target)
		{
		case "BtnClose":
			// On mobile, close is refused while a text input is being edited.
			if (IsMobile())
			{
				if (currentInput) return;
			}
			
			selected = target;
			
			if (www != null)
			{
				www.Dispose();
				www = null;
			}
			
			ResetInputPosition();
			
			closing = true;
			
			// Disabling every collider under the content stops further taps while the panel slides
			// away.
			var colliders = content.GetComponentsInChildren(typeof(Collider));
			for (var i = 0; i < colliders.Length; i++)
				(colliders[i] as Collider).enabled = false;
			
			break;
			
		case "BtnSubmit":
			Leaderboards.Instance().SubmitGlobalScore(txtPlayer.text);
			// Runs before selected is set, because otherwise the Background case would be rejected
			// at the top of OnClick. On mobile it returns at once.
			OnClick("Background");
			
			selected = target;
			closing = true;
			
			break;
			
		case "BtnPlayer":
			OnClickInput("TxtPlayer");
			break;
		
		case "Background":
			if (IsMobile()) return;
			
			showingKeyboard = false;
			currentInputText = string.Empty;
			currentInput = null;
			CheckInputs();
			
			ResetInputPosition();
			break;
		}
		
		// Background is an internal commit, so it plays no sound and never raises the blocker.
		if (target == "Background") return;
		
		Sound.Instance().sfxClickButton.Play();
		// ResetInputPosition hid the blocker in the BtnClose case, so it is shown again while the
		// panel closes.
		if (closing) blocker.active = true;
	}

	private void Animate()
	{
		// Awake froze scaled time, so real time is measured here. The -1 start makes the first
		// delta 0.
		if (!(currentTime >= 0F)) currentTime = Time.realtimeSinceStartup;
		deltaTime = Time.realtimeSinceStartup - currentTime;
		currentTime = Time.realtimeSinceStartup;
		// Capped so a long gap between frames moves the panel by at most one maximumDeltaTime
		// step.
		if (!(deltaTime <= Time.maximumDeltaTime)) deltaTime = Time.maximumDeltaTime;
		
		if (closing)
		{
			AnimateExit();
		}
		else
		if (!entered)
		{
			AnimateEnter();
		}
		else
		{
			// After entering, the panel moves toward cameraTarget at 2500 units per second, so a
			// 200-unit shift takes 0.08 s.
			var value = Mathf.MoveTowards(content.transform.localPosition.y, cameraTarget, deltaTime * 2500);
			content.transform.localPosition = new Vector3(content.transform.localPosition.x, value, content.transform.localPosition.z);
		}
		
		if (currentInput)
		{
			cursorBlinkTime += deltaTime;
			if (cursorBlinkTime >= 0.25F)
			{
				cursorBlinkTime = 0F;
				cursor.renderer.enabled = !cursor.renderer.enabled;
			}
			
			// Places the cursor half the text's rendered width right of the text's position, plus
			// 4 units.
			var xp = currentInput.transform.position.x + (currentInput.renderer.bounds.size.x * 0.5F) + 4;
			cursor.transform.position = new Vector3(xp, cursor.transform.position.y, cursor.transform.position.z);
		}
		
		RenderBtnSubmit();
	}

	public virtual void AnimateEnter()
	{
		if (entered) return;
		if (selected.Length != 0) return;
		
		var end = 0F;
		// Speed is 15 times the remaining distance, clamped to 100..2500. From 2048 away it is
		// 2500, and at 10 away it is 150. Below about 6.7 away, the 100 floor finishes the move.
		var speed = Mathf.Abs(content.transform.localPosition.y - end);
		speed *= 15F;
		if (!(speed <= 2500F)) speed = 2500F;
		if (!(speed >= 100F)) speed = 100F;
		var value = content.transform.localPosition.y - (speed * deltaTime);
		// Snaps to the end instead of overshooting and marks the entry done, which hands motion
		// over to the cameraTarget easing.
		if (!(value > end))
		{
			value = end;
			entered = true;
		}
		
		content.transform.localPosition = new Vector3(content.transform.localPosition.x, value, content.transform.localPosition.z);
	}

	public virtual void AnimateExit()
	{
		if (exited) return;
		if (selected.Length == 0) return;
		
		var end = 0F + 1000 + 364;
		// For y between 0 and 1364 this equals y, so the exit starts slow and speeds up. At y 0 it
		// clamps to 100, at y 100 it is 1500, and from about 167 up it stays at 2500.
		var speed = Mathf.Abs(end) - Mathf.Abs(content.transform.localPosition.y - end);
		speed *= 15F;
		if (!(speed <= 2500F)) speed = 2500F;
		if (!(speed >= 100F)) speed = 100F;
		var value = content.transform.localPosition.y + (speed * deltaTime);
		if (!(value < end))
		{
			value = end;
			exited = true;
		}
		
		content.transform.localPosition = new Vector3(content.transform.localPosition.x, value, content.transform.localPosition.z);
		if (exited) OnExit();
	}
	
	private void OnExit()
	{
		Leaderboards.Instance().OnPopupClose(gameObject.name);
	}
	
	public virtual void OnClickInput(string target)
	{
		// Tapping the field already being edited clears it instead of reopening the keyboard.
		if (currentInput && currentInput.name == target)
		{
			currentInput.text = string.Empty;
			currentInputText = string.Empty;
			return;
		}
		
		showingKeyboard = true;
		ResetInputPosition();
		
		switch(target)
		{
		case "TxtPlayer":
			currentInput = txtPlayer;
			if (IsMobile())
			{
				// Raises the panel by 200 units while the keyboard is open. It also shows the
				// blocker, which hides the submit and close buttons.
				cameraTarget = 200;
				blocker.active = true;
			}
			
			break;
		}
		
		// Starting at 0.25 makes the next Animate frame toggle the cursor at once, turning it on
		// after ResetInputPosition hid it.
		cursorBlinkTime = 0.25F;
		cursor.transform.position = new Vector3(
			cursor.transform.position.x,
			currentInput.transform.position.y,
			cursor.transform.position.z);
		cursor.transform.position = new Vector3(
			currentInput.transform.position.x,
			cursor.transform.position.y,
			cursor.transform.position.z);
		
		currentInputText = string.Empty;
		keyboard = iPhoneKeyboard.Open(currentInputText, iPhoneKeyboardType.Default, false, false, false, false, string.Empty);
		keyboard.text = currentInputText;
	}
	
	private iPhoneKeyboard keyboard;
	
	public virtual void OnGUI()
	{
		if (!showingKeyboard) return;
		
		if (IsMobile())
		{
			if (keyboard == null) keyboard = iPhoneKeyboard.Open(currentInputText, iPhoneKeyboardType.Default, false, false, false, false, string.Empty);
			
			// Filters the text, cuts it to maxCharacters and writes it back, so the keyboard's own
			// text also obeys the limit. For example, "a b/cd" becomes "ABCD" and then "ABC".
			if (keyboard.text != currentInputText)
			{
				currentInputText = FilterText(keyboard.text);
				var t = currentInputText;
				if (t.Length > maxCharacters) t = currentInputText.Substring(0, maxCharacters);
				keyboard.text = t;
				currentInputText = keyboard.text;
			}
			
			GUI.Label(new Rect(-5000, -5000, 200,40), currentInputText);
			
			// When the keyboard closes, the input is dropped. txtPlayer keeps the last text
			// written below, or gets the placeholder if that text was empty.
			if (!keyboard.active || keyboard.done) ResetInputPosition();
		}
		else
		{
			GUI.SetNextControlName("input");
			// A hidden, focused TextField with the same length limit captures desktop typing.
			// Return commits through the Background case.
			currentInputText = GUI.TextField(new Rect(-5000, -5000, 200,40), currentInputText, maxCharacters, "textField");
			GUI.FocusControl("input");

			if (Input.GetKey(KeyCode.Return)) OnClick("Background");
		}

		if (currentInput)
			currentInput.text = FilterText(currentInputText);
	}
	
	private void RenderBtnSubmit()
	{
		// Submit is shown and clickable only for real initials and, on mobile, only while the
		// blocker is off. Colors and colliders change only when this state flips.
		bool alphaMask = true;
		if (IsMobile())
		{
			if (blocker.active) alphaMask = false;
		}
		if (!IsTextValid(txtPlayer.text)) alphaMask = false;
		
		if (alphaMask)
		{
			if (!btnSubmit.collider.enabled)
			{
				btnSubmit.collider.enabled = true;
				var color = btnSubmit.renderer.material.color;
				color.a = 1;
				btnSubmit.renderer.material.color = color;
			}
		}
		else
		{
			if (btnSubmit.collider.enabled)
			{
				btnSubmit.collider.enabled = false;
				var color = btnSubmit.renderer.material.color;
				color.a = 0;
				btnSubmit.renderer.material.color = color;
			}
		}
		
		if (IsMobile())
		{
			if (!blocker.active)
			{
				if (!btnClose.collider.enabled)
				{
					btnClose.collider.enabled = true;
					var color = btnClose.renderer.material.color;
					color.a = 1;
					btnClose.renderer.material.color = color;
				}
			}
			else
			{
				if (btnClose.collider.enabled)
				{
					btnClose.collider.enabled = false;
					var color = btnClose.renderer.material.color;
					color.a = 0;
					btnClose.renderer.material.color = color;
				}
			}
		}
	}
	
	private void ResetInputPosition()
	{
		cameraTarget = 0;
		cursor.renderer.enabled = false;
		txtPlayer.transform.localPosition = new Vector3(0, txtPlayer.transform.localPosition.y, txtPlayer.transform.localPosition.z);
		currentInputText = string.Empty;
		currentInput = null;
		CheckInputs();
		blocker.active = false;
	}
	
	private string FilterText(string value)
	{
		// Strips commas, bars, underscores, spaces, backslashes and slashes, then upper-cases, so
		// "j_d/k" becomes "JDK".
		value = value.Replace(",", string.Empty);
		value = value.Replace("|", string.Empty);
		value = value.Replace("_", string.Empty);
		value = value.Replace(" ", string.Empty);
		value = value.Replace("\\", string.Empty);
		value = value.Replace("/", string.Empty);
		value = value.ToUpper();
		return value;
	}
	
	private bool IsTextValid(string text)
	{
		// True only when the player text is neither empty nor the placeholder.
		return txtPlayer.text.Length == 0 ? false : txtPlayer.text != defaultPlayer ? true : false;
	}
	
	private void CheckInputs()
	{
		if (txtPlayer.text.Length == 0) txtPlayer.text = defaultPlayer;
	}
	
	private bool IsMobile()
	{
		return true;
	}
	
}
