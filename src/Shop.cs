/*
 * Runs the shop screen. It builds product rows from the XML/shop resource, slides its content
 * panel in from above, and on a button choice slides the panel out and loads the next scene.
 * Purchases go through PlayerPrefs: coins, slot count, the Slot_n powerup entries, character
 * ownership and the chosen player. Each change is followed by RenderProducts, which rebuilds
 * button availability, the visible slot offer and the slot HUD from those keys. Input stays
 * disabled until the enter animation finishes, and the coin counter eases toward its target every
 * frame.
 */
using UnityEngine;

using System; // needed for [Serializable] attributes

using System.Collections; // needed to use IEnumerator

using System.Collections.Generic; // needed to use List

using System.IO; // needed to manipulate streams of data

using System.Text.RegularExpressions; // needed to use Regex class

using System.Linq; // needed to use Contains, Count, etc. with object[]

[Serializable]
public class Shop : MonoBehaviour {
    public GameObject prefabProduct;
    public GameObject prefabProductCharacter;
    public AudioSource sfxBuy;
    private GameObject content;
    private string selected = String.Empty;
    private bool entered;
    private bool exited;
    private TextMesh txtCoins;
    private float currentCoinsDisplay;
    private float targetCoinsDisplay;

    public virtual void Awake() {
        Startup.Init();
        // Input is turned off here and is re-enabled only by AnimateEnter once the panel has
        // landed at y = 0.
        SingleTouch.Instance().EnableInput(false);
        content = transform.Find("Content").gameObject;
        var contentPosition = content.transform.localPosition;
        // The content starts 1364 units up, which is also the distance AnimateExit travels
        // downward.
        contentPosition.y = 1364;
        content.transform.localPosition = contentPosition;
        txtCoins = (TextMesh)GameObject.Find("Coins").gameObject.GetComponent(typeof(TextMesh));
        LoadProducts();
        RenderProducts();
        CalculateTargetCoins();
        // Starting the display at the target shows the stored balance at once; later purchases
        // change only the target.
        currentCoinsDisplay = targetCoinsDisplay;
        AnimateCoins();
    }

    public virtual void Start() {
        // Each bottom-anchored element named below is shifted up by the same cropped-pixel amount
        // from the touch input.
        var croppedPixels3 = SingleTouch.Instance().GetCroppedPixels3();
        Transform t;
        Transform child;
        Vector3 position;
        child = content.transform.Find("MaskBottom");
        position = child.position;
        position.y += croppedPixels3;
        child.position = position;
        t = content.transform.Find("TopLayer");
        child = t.Find("BtnHome");
        position = child.position;
        position.y += croppedPixels3;
        child.position = position;
        child = t.Find("BtnRedeemCode");
        position = child.position;
        position.y += croppedPixels3;
        child.position = position;
        t = content.transform.Find("ScrollPaneAccessories");
        child = t.Find("MaskBottom");
        position = child.position;
        position.y += croppedPixels3;
        child.position = position;
        child = t.Find("ArrowDown");
        position = child.position;
        position.y += croppedPixels3;
        child.position = position;
    }

    public virtual void Update() {
        AnimateEnter();
        AnimateExit();
        AnimateCoins();
    }

    /// <summary>
    /// Speed is 15 times the remaining distance, clamped to 100–2500 units per second. From y =
    /// 1364 that gives 20460, capped to 2500; at y = 5 it gives 75, raised to 100, so the panel
    /// slows down and still finishes. This stops once the panel has entered or once a selection
    /// starts the exit.
    /// </summary>
    public virtual void AnimateEnter() {
        if (entered) return;
        if (selected.Length != 0) return;
        float destination;
        destination = 0;
        var distance = Mathf.Abs(content.transform.localPosition.y - destination);
        distance *= 15;
        if (distance > 2500) distance = 2500;
        if (distance < 100) distance = 100;
        var y = content.transform.localPosition.y - distance * Time.deltaTime;
        if (y <= destination) {
            y = destination;
            entered = true;
        }
        content.transform.localPosition = new Vector3(content.transform.localPosition.x, y, content.transform.localPosition.z);
        if (!entered) return;
        SingleTouch.Instance().EnableInput(true);
    }

    public virtual void AnimateExit() {
        if (exited) return;
        if (selected.Length == 0) return;
        float destination;
        destination = -1364;
        // Speed grows with the distance already travelled. At y = 0 it is 1364 − 1364 = 0, floored
        // to 100; at y = −682 it is 682 × 15, capped to 2500, so the exit speeds up as it goes.
        var distance = (Mathf.Abs(destination)) - (Mathf.Abs(content.transform.localPosition.y - destination));
        distance *= 15;
        if (distance > 2500) distance = 2500;
        if (distance < 100) distance = 100;
        var y = content.transform.localPosition.y - distance * Time.deltaTime;
        if (y <= destination) {
            y = destination;
            exited = true;
        }
        content.transform.localPosition = new Vector3(content.transform.localPosition.x, y, content.transform.localPosition.z);
        // OnExit runs once, on the frame the panel reaches −1364.
        if (exited) OnExit();
    }

    public virtual void OnClick(string target) {
        if (!entered) return;
        // Only the first selection counts. Storing it starts AnimateExit, and disabling every
        // child collider blocks further taps during the slide.
        if (selected.Length != 0) return;
        selected = target;
        var colliders = gameObject.GetComponentsInChildren(typeof(Collider));
        for (int i = 0; i < colliders.Length; i++) (colliders[i] as Collider).enabled = false;
        Sound.Instance().sfxClickButton.Play();
    }

    public virtual void OnExit() {
        if (selected == "BtnHome") Scenes.Instance().LoadScene("Title");
        else if (selected == "BtnBack") Scenes.Instance().LoadScene("MainMenu");
    }

    public virtual void CalculateTargetCoins() {
        targetCoinsDisplay = PlayerPrefs.GetInt("Coins");
    }

    private void LoadProducts() {
        var scrollPane = (ScrollPaneSmoothVertical)content.transform.Find("ScrollPane").gameObject.GetComponent(typeof(ScrollPaneSmoothVertical));
        // space is subtracted from the summed extents when the scroll pane is sized below.
        var space = 58;
        var slots = PlayerPrefs.GetInt("Slots");
        var xml = ((TextAsset)Resources.Load("XML/shop", typeof(TextAsset))).text;
        var parser = new XMLParser();
        var doc = parser.Parse(xml);
        var products = doc.GetNodeList("doc>0>products>0>product");
        GameObject productObject = null;
        GameObject productRulePrevious = null;
        GameObject productFirstSlot = null;
        bool hasCharacters = true;
        for (int i = 0; i < products.length; i++) {
            var product = products[i] as XMLNode;
            var type = product.GetValue("@type");
            // Character rows use a separate prefab; RenderProducts expects that prefab to contain
            // BtnSelect.
            if (type == "Character") productObject = (GameObject)Instantiate(prefabProductCharacter); else productObject = (GameObject)Instantiate(prefabProduct);
            productObject.transform.parent = scrollPane.transform;
            productObject.transform.localPosition = new Vector3(0, 0, 0);
            // Each row is stacked at the y of the previous row's Rule2 marker. Every slot row
            // after the first instead reuses the first slot's y, so slot offers overlap and
            // RenderProducts slides all but one aside.
            if (productRulePrevious != null) {
                var productPosition = productObject.transform.position;
                if (type == "Slot" && productFirstSlot != null) productPosition.y = productFirstSlot.transform.position.y;
                else productPosition.y = productRulePrevious.transform.position.y;
                productObject.transform.position = productPosition;
            }
            if (type == "Slot" && productFirstSlot == null) productFirstSlot = productObject;
            var label1 = product.GetValue("@label1");
            ((TextMesh)productObject.transform.Find("Label1").gameObject.GetComponent(typeof(TextMesh))).text = label1;
            ((TextMesh)productObject.transform.Find("Label2").gameObject.GetComponent(typeof(TextMesh))).text = product.GetValue("@label2");
            var description = Text.AddLineBreaks(product.GetValue("@description"), 42);
            ((TextMesh)productObject.transform.Find("Description").gameObject.GetComponent(typeof(TextMesh))).text = description;
            var cost = product.GetValue("@cost");
            var lblCost = (TextMesh)productObject.transform.Find("Cost").gameObject.GetComponent(typeof(TextMesh));
            if (cost == "0") lblCost.text = String.Empty;
            else lblCost.text = "Cost: " + Math2.GetIntFormatted(Int32.Parse(cost));
            ((TouchButtonSpriteSheet)productObject.transform.Find("BtnBuy").gameObject.GetComponent(typeof(TouchButtonSpriteSheet))).upArgument = product.GetValue("@type");
            var image = product.GetValue("@image");
            productObject.transform.Find("Icon").gameObject.GetComponent<Renderer>().material.mainTexture = (Texture2D)Resources.Load("Shop/" + image, typeof(Texture2D));
            // Rule1 is hidden on the first row. When that first row is a slot, hasCharacters is
            // cleared so every later slot row hides Rule1 too. Rule2 is always hidden; its y
            // anchors the next row.
            if (i == 0 || (type == "Slot" && !hasCharacters)) {
                productObject.transform.Find("Rule1").gameObject.GetComponent<Renderer>().enabled = false;
                if (type == "Slot") hasCharacters = false;
            }
            productRulePrevious = productObject.transform.Find("Rule2").gameObject;
            productRulePrevious.GetComponent<Renderer>().enabled = false;
            var scriptButton = (TouchButtonSpriteSheet)productObject.transform.Find("BtnBuy").gameObject.GetComponent(typeof(TouchButtonSpriteSheet));
            // The buy argument packs type, cost and label as type_cost_label, which OnClickProduct
            // and RenderProducts split on underscores. The image name goes in outArgument, where
            // slot rows carry their slot number.
            scriptButton.upArgument = product.GetValue("@type") + "_" + cost + "_" + label1;
            scriptButton.outArgument = image;
            var btnSelect = productObject.transform.Find("BtnSelect");
            if (btnSelect != null) ((TouchButtonSpriteSheet)btnSelect.gameObject.GetComponent(typeof(TouchButtonSpriteSheet))).upArgument = label1;
        }
        // Scroll height combines the last Rule2 offset with the last row's offset, minus space;
        // the visible area is 767 less the cropped pixels. Nothing is reset when the XML lists no
        // products.
        if (productObject != null && productRulePrevious != null) scrollPane.Reset(767 - SingleTouch.Instance().GetCroppedPixels3(), Mathf.Abs(productRulePrevious.transform.localPosition.y) + Mathf.Abs(productObject.transform.localPosition.y) - space);
    }

    public virtual void RenderProducts() {
        string ppStr = null;
        var coins = PlayerPrefs.GetInt("Coins");
        var slots = PlayerPrefs.GetInt("Slots");
        // slot becomes the first Slot_n key (1 to Slots) holding an empty string, or stays 0 when
        // every owned slot holds a powerup.
        var slot = 0;
        for (var i = 1; i <= slots && slot == 0; i++) {
            ppStr = PlayerPrefs.GetString("Slot_" + i);
            if (String.IsNullOrEmpty(ppStr) || ppStr.Length == 0) {
                slot = i;
                break;
            }
        }
        // ACCESSORIES
        Transform scrollPane = null;
        Transform child = null;
        Color c;
        scrollPane = content.transform.Find("ScrollPane");
        foreach (var obj_ in scrollPane) {
            child = obj_ as Transform;
            var button = (TouchButtonSpriteSheet)child.Find("BtnBuy").gameObject.GetComponent(typeof(TouchButtonSpriteSheet));
            var product = button.upArgument.Split("_"[0]);
            var type = product[0];
            var cost = Int32.Parse(product[1]);
            // A buy button is faded to 25% alpha and made untappable in three cases: the cost
            // exceeds the coins, a slot is offered but three are owned, or a powerup has no free
            // slot to go into.
            if (cost > coins || (type == "Slot" && slots >= 3) || (type != "Slot" && slot == 0 && type != "Character")) {
                button.collider.enabled = false;
                c = button.GetComponent<Renderer>().material.color;
                c.a = 0.25f;
                button.GetComponent<Renderer>().material.color = c;
            } else {
                button.collider.enabled = true;
                c = button.GetComponent<Renderer>().material.color;
                c.a = 1;
                button.GetComponent<Renderer>().material.color = c;
            }
            if (type == "Slot") {
                var number = Int32.Parse(button.outArgument.Replace("shopItems_slot", String.Empty));
                child.localPosition = new Vector3(0, child.localPosition.y, child.localPosition.z);
                // Only one slot offer stays in view; the rest are pushed 768 units right. With
                // Slots = 1 the slot-2 row shows. With 2 or more, the slot-3 row stays shown,
                // greyed out once three are owned.
                if (slots >= 2) {
                    if (number != 3) child.localPosition = new Vector3(child.localPosition.x + 768, child.localPosition.y, child.localPosition.z);
                } else if (number != slots + 1) child.localPosition = new Vector3(child.localPosition.x + 768, child.localPosition.y, child.localPosition.z);
            }
            if (type == "Character") {
                var lblName = (TextMesh)child.Find("Label1").gameObject.GetComponent(typeof(TextMesh));
                var btnSelect = (TouchButtonSpriteSheet)child.Find("BtnSelect").gameObject.GetComponent(typeof(TouchButtonSpriteSheet));
                // A character is owned when it is free or when its type+name key is nonzero. Owned
                // characters swap the buy button for a select button, which is highlighted when it
                // matches the Player key.
                if (cost == 0 || PlayerPrefs.GetInt(type + lblName.text) != 0) {
                    button.collider.enabled = false;
                    button.GetComponent<Renderer>().enabled = false;
                    btnSelect.GetComponent<Collider>().enabled = true;
                    btnSelect.GetComponent<Renderer>().enabled = true;
                    if (PlayerPrefs.GetString("Player") == lblName.text) btnSelect.SetSelected("true");
                    else btnSelect.SetSelected("false");
                } else {
                    btnSelect.GetComponent<Collider>().enabled = false;
                    btnSelect.GetComponent<Renderer>().enabled = false;
                }
            }
        }
        // HUDS
        var hud = content.transform.Find("Slots");
        scrollPane = hud.Find("Backgrounds");
        foreach (var obj_ in scrollPane) {
            child = obj_ as Transform;
            // HUD backgrounds are named by slot number; owned slots are opaque and the rest are
            // drawn at 15% alpha.
            if (Int32.Parse(child.gameObject.name) <= slots) {
                c = child.gameObject.GetComponent<Renderer>().material.color;
                c.a = 1;
                child.gameObject.GetComponent<Renderer>().material.color = c;
            } else {
                c = child.gameObject.GetComponent<Renderer>().material.color;
                c.a = 0.15f;
                child.gameObject.GetComponent<Renderer>().material.color = c;
            }
        }
        scrollPane = hud.Find("Powerups");
        foreach (var obj_ in scrollPane) {
            child = obj_ as Transform;
            ppStr = PlayerPrefs.GetString("Slot_" + child.gameObject.name);
            if (!String.IsNullOrEmpty(ppStr) && ppStr.Length != 0) {
                child.gameObject.GetComponent<Renderer>().enabled = true;
                var image = (Texture2D)Resources.Load("Powerups/Images/slot_" + ppStr.ToLower(), typeof(Texture2D));
                child.gameObject.GetComponent<Renderer>().material.mainTexture = image;
                // Icons keep their aspect ratio and are shrunk to at most 86 wide: a 172×60 image
                // gets scale 0.5 and becomes 86×30, while narrower images keep their pixel size.
                float scale = 1;
                var size = new Vector2(image.width, image.height);
                float maxWidth = 86;
                if (size.x > maxWidth) scale = maxWidth / size.x;
                child.localScale = new Vector3(size.x * scale, size.y * scale, 1);
            } else child.gameObject.GetComponent<Renderer>().enabled = false;
        }
        // Running the achievement popup check after every render lets queued achievement popups
        // appear, including at startup.
        OnPopupAchievementEarnedClosed();
    }

    /// <summary>
    /// Affordability is not checked here; RenderProducts keeps the buy button untappable when the
    /// cost exceeds the coins. CoinsSpent is capped at 99999999 before the achievement check.
    /// </summary>
    public virtual void OnClickProduct(string value) {
        var product = value.Split("_"[0]);
        var type = product[0];
        var cost = Int32.Parse(product[1]);
        var label = product[2];
        var slots = PlayerPrefs.GetInt("Slots");
        if (type == "Slot" && slots >= 3) return;
        var coinsSpent = PlayerPrefs.GetInt("CoinsSpent") + cost;
        if (coinsSpent > 99999999) coinsSpent = 99999999;
        PlayerPrefs.SetInt("CoinsSpent", coinsSpent);
        Achievements.Instance().CheckCoinsSpent(coinsSpent);
        var coins = PlayerPrefs.GetInt("Coins") - cost;
        PlayerPrefs.SetInt("Coins", coins);
        targetCoinsDisplay = coins;
        sfxBuy.Play();
        // A slot purchase raises the Slots count, and a character purchase sets its ownership key.
        // Any other type is a powerup written into the first empty slot. Each branch re-renders so
        // the buttons and HUD reflect the new state.
        if (type == "Slot") {
            StartCoroutine_Auto(GoogleAnalytics.Instance().Track("purchase" + type + cost, 1));
            PlayerPrefs.SetInt("Slots", slots + 1);
            RenderProducts();
        } else if (type == "Character") {
            PlayerPrefs.SetInt(type + label, 1);
            RenderProducts();
        } else {
            StartCoroutine_Auto(GoogleAnalytics.Instance().Track("purchase" + type + cost, 1));
            string ppStr = null;
            var slot = 0;
            for (var i = 1; i <= slots && slot == 0; i++) {
                ppStr = PlayerPrefs.GetString("Slot_" + i);
                if (String.IsNullOrEmpty(ppStr) || ppStr.Length == 0) {
                    slot = i;
                    break;
                }
            }
            PlayerPrefs.SetString("Slot_" + slot, type);
            RenderProducts();
        }
    }

    public virtual void OnClickCharacter(string value) {
        Sound.Instance().sfxClickButton.Play();
        PlayerPrefs.SetString("Player", value);
        RenderProducts();
    }

    public virtual void AnimateCoins() {
        // Each 60 fps frame moves a quarter of the remaining gap, never less than one coin: a gap
        // of 1000 moves 250, then about 188, easing into the target.
        var delta = Mathf.Abs(currentCoinsDisplay - targetCoinsDisplay) * 0.25f;
        if (delta < 1.0f) delta = 1.0f;
        currentCoinsDisplay = Mathf.MoveTowards(currentCoinsDisplay, targetCoinsDisplay, Time.deltaTime * 60f * delta);
        txtCoins.text = Math2.GetIntFormatted((int)currentCoinsDisplay);
    }

    public virtual void OnPopupAchievementEarnedClosed() {
        // Closing any open popup before opening the next queued achievement shows achievements one
        // popup at a time.
        Popups.Instance().Close(String.Empty);
        if (Achievements.Instance().GetAmountInQueue() != 0) Popups.Instance().Open("Popups/PopupAchievementEarned");
    }

    public virtual void OnClickBtnRedeemCode() {
        Popups.Instance().Open("Popups/PopupRedeemCode");
    }
}
