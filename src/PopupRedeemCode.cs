/*
 * Runs a promo-code entry panel: the player types a code on the on-screen keyboard and submits it,
 * and a matching code adds coins once. Awake finds children by name and lifts Content by 2048.
 * Each Update, Animate slides the panel in, follows cameraTarget while editing, blinks the cursor
 * and refreshes the button states. OnClickInput opens the keyboard, and OnGUI copies its filtered
 * text into TxtPlayer on each GUI pass. SubmitCode checks that text against a fixed table and
 * keeps redeemed flags and the coin total in PlayerPrefs. Closing slides the panel out and asks
 * the Shop found on the Scene object to redraw its products.
 */
using UnityEngine;
using System;

/// <summary>
/// Pairs a code with the coins it grants; the whole table is built inside SubmitCode.
/// </summary>
[Serializable]
public class PromoCode {

	public string code = string.Empty;
    public int reward;

    public PromoCode(string c, int r) {
        code = c;
        reward = r;
    }
}

[Serializable]
public class PopupRedeemCode : MonoBehaviour {

    // private
    private float currentTime = -1;
    private float deltaTime;
    private Camera cam;
	private GameObject content;
    private GameObject tint;
    /// <summary>
    /// Set by BtnClose; from then on Animate runs the exit slide instead of the entry or tracking
    /// movement.
    /// </summary>
    private bool closing;
    private string selected = string.Empty;
    private bool entered = false;
    private bool exited = false;
    private TouchButtonSpriteSheet btnClose;
    private TouchButtonSpriteSheet btnSubmit;
    private TextMesh txtPlayer;
    private TouchButtonSpriteSheet btnPlayer;
    /// <summary>
    /// Placeholder shown in TxtPlayer while it is empty; IsTextValid treats it as no input.
    /// </summary>
    private string defaultPlayer = "PROMO CODE";
    /// <summary>
    /// Longest input accepted; the longest code in the table, QUARTERBACK, is exactly 11
    /// characters.
    /// </summary>
    private int maxCharacters = 11;
    private TextMesh currentInput;
    private string currentInputText = string.Empty;
    /// <summary>
    /// Height Content moves toward after entry: 200 while editing on mobile, otherwise 0.
    /// </summary>
    private float cameraTarget;
    private GameObject cursor;
    private float cursorBlinkTime;
    private bool showingKeyboard;
    /// <summary>
    /// Added to Content's starting height in Awake so the panel begins above view.
    /// </summary>
    private float bound = 2048;
    /// <summary>
    /// Active while editing on mobile; RenderBtnSubmit hides and disables the submit and close
    /// buttons while it is on.
    /// </summary>
    private GameObject blocker;
    private string previousText = string.Empty;
    private iPhoneKeyboard keyboard;
    private WWW www;
    private TextMesh txtResponse1;
    private TextMesh txtResponse2;
    private Shop shop;

    public void Awake() {

		Startup.Init();        
        Time.timeScale = 0;

        name = name.Split("("[0])[0];

        // Children are cached by exact name; a child that isn't found leaves its field null.
        foreach(Transform t in transform) {

            switch(t.gameObject.name) {

                case "Content":
                content = t.gameObject;
                Vector3 position = t.localPosition;
                position.y += bound;
                t.localPosition = position;
                break;

                case "Tint":
                tint = t.gameObject;
                break;

                case "Camera":
                cam = t.gameObject.GetComponent(typeof(Camera)) as Camera;
                break;

                case "Blocker":
                blocker = t.gameObject;
                break;

            }

        }

        foreach(Transform t in content.transform) {

            switch(t.gameObject.name) {

                case "BtnClose":
                btnClose = t.gameObject.GetComponent(typeof(TouchButtonSpriteSheet)) as TouchButtonSpriteSheet;
                break;

                case "TxtPlayer":
                txtPlayer = t.gameObject.GetComponent(typeof(TextMesh)) as TextMesh;
                break;

                case "Cursor":
                cursor = t.gameObject;
                break;

                case "BtnSubmit":
                btnSubmit = t.gameObject.GetComponent(typeof(TouchButtonSpriteSheet)) as TouchButtonSpriteSheet;
                break;

                case "BtnPlayer":
                btnPlayer = t.gameObject.GetComponent(typeof(TouchButtonSpriteSheet)) as TouchButtonSpriteSheet;
                break;

                case "TxtResponse1":
                txtResponse1 = t.gameObject.GetComponent(typeof(TextMesh)) as TextMesh;
                break;

                case "TxtResponse2":
                txtResponse2 = t.gameObject.GetComponent(typeof(TextMesh)) as TextMesh;
                break;

            }

        }

        // Needs cursor, txtPlayer and blocker from the loops above; it also puts the placeholder
        // into an empty TxtPlayer.
        ResetInputPosition();

        GameObject go = GameObject.FindWithTag("Scene");
        // Without a Scene-tagged object shop stays null, and SubmitCode then skips the coin
        // refresh.
        if(!go) return;

        shop = go.GetComponent(typeof(Shop)) as Shop;

    }

    public void Start() {
    }

    public void Update() {
		
        Animate();

    }

    public void OnClick(string target) {

        // Once closing has begun, every click is ignored.
        if(selected.Length != 0) return;

        switch(target) {

			case "BtnClose":
            if(IsMobile() && currentInput) return; // suppress on mobile when user is editing.
			selected = target;
            // Drops any pending web request before the panel leaves.
            if(www != null) {
                www.Dispose();
                www = null;
            }
			ResetInputPosition();
			closing = true;
			Component[] colliders = content.GetComponentsInChildren(typeof(Collider));
            for(int i = 0; i < colliders.Length; i++) (colliders[i] as Collider).enabled = false;																				
            break;

			case "BtnSubmit":
            // Submits TxtPlayer's text, which OnGUI has already filtered and uppercased;
            // RenderBtnSubmit keeps this button off while it shows the placeholder.
            SubmitCode(txtPlayer.text);
            OnClick("Background"); // clear any data in cursor
            break;

            case "BtnPlayer":
            OnClickInput("TxtPlayer");
            break;

            case "Background":
            // Background clicks reset the input only off mobile; while IsMobile returns true, they
            // return here.
            if(IsMobile()) return;
            showingKeyboard = false;
            currentInputText = string.Empty;
            currentInput = null;
            CheckInputs();
            ResetInputPosition();
            break;

        }

        // Background taps play no click sound.
        if(target == "Background") return;

        Sound.Instance().sfxClickButton.Play();

        // Shows the blocker object during the exit slide.
        if(closing) blocker.active = true;

    }	

    void Animate() {
		
		// Real-time step: the first call gives 0, and each step is capped at maximumDeltaTime,
		// because timeScale is 0.
		if(currentTime < 0) currentTime = Time.realtimeSinceStartup;
        deltaTime = Time.realtimeSinceStartup - currentTime;
        currentTime = Time.realtimeSinceStartup;
        if(deltaTime > Time.maximumDeltaTime) deltaTime = Time.maximumDeltaTime;

        // The exit slide takes priority, then the entry slide runs until Content reaches 0. Only
        // after that does Content track cameraTarget at up to 2500 units per second, rising to 200
        // while the mobile keyboard is up and returning to 0 afterwards.
        if(closing) { AnimateExit(); }
        else if(!entered) AnimateEnter();
        else {

            // fine check to dismiss the keyboard & it's super important to do this last when making animation changes (after AnimateEnter).
            float y = Mathf.MoveTowards(content.transform.localPosition.y, cameraTarget, deltaTime * 2500);
            Vector3 position = content.transform.localPosition;
            position.y = y;
            content.transform.localPosition = position;

        }

		// cursor flash & position
		if(currentInput) {	

            // cursor flash
            cursorBlinkTime += deltaTime;
            // Visibility toggles every 0.25 s; OnClickInput presets the timer to 0.25, so the
            // hidden cursor appears on the first frame of editing.
            if(cursorBlinkTime >= 0.25f) {
                cursorBlinkTime = 0;
                cursor.renderer.enabled = !cursor.renderer.enabled;
            }

            // position
            float x = currentInput.transform.position.x + currentInput.renderer.bounds.size.x * 0.5f + 4;
            // The x is the text's position plus half its rendered width plus 4, which puts the
            // cursor just past the right edge when the text is anchored at its centre.
            Vector3 cursorPosition = cursor.transform.position;
            cursorPosition.x = x;
            cursor.transform.position = cursorPosition;

            }

        // Button states are refreshed every frame, after the blocker may have changed.
        RenderBtnSubmit();

    }

    public void AnimateEnter() {
                
        if(entered) return;

        if(selected.Length != 0) return; 

        float target = 0;

        // Speed is 15 times the remaining distance, clamped to 100..2500.
        float speed = Mathf.Abs(content.transform.localPosition.y - target);
        speed *= 15;
        if(speed > 2500) speed = 2500;
        if(speed < 100) speed = 100;

        float y = content.transform.localPosition.y - speed * deltaTime;
        if(y <= target) {
            y = target;
            entered = true;
        }

        Vector3 position = content.transform.localPosition;
        position.y = y;
        content.transform.localPosition = position;

    }

    public void AnimateExit() {
        
        if(exited == true) return;

        if(selected.Length == 0) return;

        float target = 1364;
        
        // For y in 0..1364 this is y itself, so the exit starts at the 100 floor and reaches 2500
        // once y passes about 167.
        float speed = Mathf.Abs(target) - Mathf.Abs(content.transform.localPosition.y - target);
        speed *= 15;
        if(speed > 2500) speed = 2500;
        if(speed < 100) speed = 100;

        float y = content.transform.localPosition.y + speed * deltaTime;
        if(y >= target) {
            y = target;
            exited = true;
        }

        Vector3 position = content.transform.localPosition;
        position.y = y;
        content.transform.localPosition = position;

        // OnExit runs once, because exited then blocks any further call.
        if(exited) OnExit();

    }

    void OnExit() {
        // Redraws the shop listing; shop comes from Awake.
        shop.RenderProducts();

    }

    public void OnClickInput(string target) {	

        txtResponse1.text = string.Empty;
        txtResponse2.text = string.Empty;

        // Tapping the field already being edited clears its text instead of reopening the
        // keyboard.
        if(currentInput && currentInput.name == target) {

            currentInput.text = string.Empty;
            currentInputText = string.Empty;

        } else {

            showingKeyboard = true;

            // The reset clears currentInput, so the switch below must set it again before the
            // cursor code reads it.
            ResetInputPosition();

            switch(target) {

                case "TxtPlayer":
                currentInput = txtPlayer;
                if(IsMobile()) {
                    // Raises the panel to 200 for the keyboard and turns on the blocker, which
                    // hides submit and close until editing ends.
                    cameraTarget = 200;
                    blocker.active = true;
                }
                break;

            }
            
            // begin keyboard input
            cursorBlinkTime = 0.25f;
            Vector3 cursorPosition = cursor.transform.position;
            cursorPosition.y = currentInput.transform.position.y;
            cursor.transform.position = cursorPosition;
            cursorPosition = cursor.transform.position;
            cursorPosition.x = currentInput.transform.position.x;
            cursor.transform.position = cursorPosition;
            currentInputText = string.Empty;
            keyboard = iPhoneKeyboard.Open(currentInputText, iPhoneKeyboardType.Default, false, false, false, false, string.Empty);
            keyboard.text = currentInputText; // HACK: clear keyboard buffer

        }        

    }

    public void OnGUI() {

        if(showingKeyboard) {

            // IsMobile(): textField and textArea ignore string masking, so we need to filter results here
            if(IsMobile()) {

                // Opens the keyboard if none exists yet.
                if(keyboard == null) keyboard = iPhoneKeyboard.Open(currentInputText, iPhoneKeyboardType.Default, false, false, false, false, string.Empty);

                // masking
                if(keyboard.text != currentInputText) {
                    
                    currentInputText = FilterText(keyboard.text); // mask #1 - prior to input restrictions because
							// user could type bad characters once data already exceeded max char count
							// causing bad data to remain in the buffer once data is removed.
						
                    string mask = currentInputText;
					// Example: typing 'touch down' becomes 'TOUCHDOWN'. Anything past 11
					// characters is cut off, and the keyboard buffer is overwritten so the limit
					// holds while typing continues.
					if(mask.Length > maxCharacters) mask = currentInputText.Substring(0, maxCharacters);                    
					
					keyboard.text = mask; // mask #2
					currentInputText = keyboard.text; // pair the mask values up (since we don't resave the keyboard text above)

                }
                
                // Drawn at -5000, -5000, so the label is not visible on screen.
                GUI.Label(new Rect(-5000, -5000, 200, 40), currentInputText);
                // When the keyboard closes, editing ends. The reset clears currentInput, so
                // TxtPlayer keeps its last filtered text, or the placeholder if it was empty.
                if(!keyboard.active || keyboard.done) ResetInputPosition();

            } else { // use native win/mac textfield

                GUI.SetNextControlName("input");
                // Off-screen text field limited to maxCharacters. Focus is forced on every pass so
                // typing goes to it, and Return ends editing.
                currentInputText = GUI.TextField(new Rect(-5000, -5000, 200, 40), currentInputText, maxCharacters, "textField");
                GUI.FocusControl("input");
                if(Input.GetKey(KeyCode.Return)) OnClick("Background");

            }

			// Filters again so TxtPlayer never shows characters that FilterText removes.
			if(currentInput) currentInput.text = FilterText(currentInputText);
				
		}

	}

    void RenderBtnSubmit() {

    	// Submit is usable only when TxtPlayer holds real text and, on mobile, no editing is in
    	// progress.
    	bool value = true;
    	if(IsMobile() && blocker.active) value = false;
    	if(!IsTextValid(txtPlayer.text)) value = false;

    	if(value) {

    		// The collider and alpha change only when the state flips, so the material isn't
    		// rewritten every frame.
    		if(btnSubmit.collider.enabled == false) {
    			btnSubmit.collider.enabled = true;
            	Color color = btnSubmit.renderer.material.color;
            	color.a = 1;      
            	btnSubmit.renderer.material.color = color;          
        	}

        } else {

            if(btnSubmit.collider.enabled == true) {
            	btnSubmit.collider.enabled = false;
            	Color color = btnSubmit.renderer.material.color;
            	color.a = 0;      
            	btnSubmit.renderer.material.color = color;          
            }

        }

        // On mobile the close button follows the blocker as well: it is hidden and can't be tapped
        // while editing.
        if(IsMobile()) {

        	if(!blocker.active) {
        		if(btnClose.collider.enabled == false) {
    				btnClose.collider.enabled = true;
            		Color color = btnClose.renderer.material.color;
            		color.a = 1;      
            		btnClose.renderer.material.color = color;          
        		}
        	} else {

	            if(btnClose.collider.enabled == true) {
	            	btnClose.collider.enabled = false;
	            	Color color = btnClose.renderer.material.color;
	            	color.a = 0;      
	            	btnClose.renderer.material.color = color;          
	            }        		

        	}

        }

    }

    void ResetInputPosition() {

    	// Returns the panel to rest and ends editing: hides the cursor, moves the text back to x
    	// 0, restores the placeholder if the text is empty and turns the blocker off.
    	cameraTarget = 0;
        cursor.renderer.enabled = false;

        Vector3 position = txtPlayer.transform.localPosition;
        position.x = 0;
        txtPlayer.transform.localPosition = position;

        currentInputText = string.Empty;
        currentInput = null;

        CheckInputs();

        blocker.active = false;

    }

    string FilterText(string value) {
        // Removes commas, bars, underscores, spaces, backslashes and slashes, then uppercases, so
        // 'lace/s out' becomes 'LACESOUT'.
        value = value.Replace(",", string.Empty);
        value = value.Replace("|", string.Empty);
        value = value.Replace("_", string.Empty);
        value = value.Replace(" ", string.Empty);
        value = value.Replace("\\", string.Empty);
        value = value.Replace("/", string.Empty);
        value = value.ToUpper();
        return value;
    }

    bool IsTextValid(string text) {
        // Empty text and the placeholder both count as invalid.
        return text.Length != 0 && text != defaultPlayer ? true : false;
    }

    void CheckInputs() {
        if(txtPlayer.text.Length == 0) txtPlayer.text = defaultPlayer;
    }

    bool IsMobile() {
        // Returns true unconditionally, so every IsMobile check in this class takes its mobile
        // branch.
        return true;
    }

    void SubmitCode(string value) {
        txtResponse1.text = string.Empty;
        txtResponse2.text = string.Empty;
        PromoCode[] codes = new PromoCode[] {
            new PromoCode("FOOTBALL", 500),
            new PromoCode("BLITZ", 500),
            new PromoCode("PIGSKIN", 500),
            new PromoCode("DEFENSE", 500),
            new PromoCode("ENDZONE", 500),
            new PromoCode("FUMBLE", 500),
            new PromoCode("GRIDIRON", 500),
            new PromoCode("COACH", 500),
            new PromoCode("KICKOFF", 500),
            new PromoCode("LINEBACKER", 500),
            new PromoCode("OFFSIDE", 500),
            new PromoCode("OVERTIME", 500),
            new PromoCode("PASS", 500),
            new PromoCode("RUNNING", 500),
            new PromoCode("PLAYBOOK", 500),
            new PromoCode("QUARTERBACK", 500),
            new PromoCode("ROOKIE", 500),
            new PromoCode("SOLSANEX", 500),
            new PromoCode("QUAVILOR", 500),
            new PromoCode("TOUCHDOWN", 500),
            new PromoCode("REDZONE", 1000),
            new PromoCode("SAFETY", 1000),
            new PromoCode("SHOTGUN", 1000),
            new PromoCode("CAPTAIN", 1000),
            new PromoCode("HELMET", 1000),
            new PromoCode("COINTOSS", 1000),
            new PromoCode("LACESOUT", 1000)
        };

        PromoCode c = null;

        // Linear search for an exact match with the uppercased code. c is reset to null on each
        // miss, so it ends as null when nothing matches.
        for(int i = 0; i < codes.Length; i++) {
            c = codes[i];
            if(value == c.code.ToUpper()) break;
            else c = null;
        }

        if(c == null) {
            txtResponse2.text = "Invalid code".ToUpper();
            return;
        }

        else if(PlayerPrefs.GetInt("PromoCode_"+c.code) != 0) {
            // A code pays out only while its PromoCode_ key is 0; once redeemed, the key is set to
            // 1.
            txtResponse2.text = "Code already redeemed".ToUpper();
            return;
        }

        txtResponse1.text = "Code redeemed".ToUpper();
        txtResponse2.text = (("+ "+c.reward)+" coins!").ToUpper();
        // Marks the code as used before adding the coins.
        PlayerPrefs.SetInt("PromoCode_"+c.code, 1);
        int coins = PlayerPrefs.GetInt("Coins");
        coins += c.reward;
        // The coin total is capped at 99999999: 99999800 plus 500 stores 99999999.
        if(coins > 99999999) coins = 99999999;
        PlayerPrefs.SetInt("Coins", coins);

        if(!shop) return;
        // Lets the shop update its coin display target.
        shop.CalculateTargetCoins();

    }

}
