/*
 * Runs the main menu: its Content slides from local y 1364 down to 0, touch input is restored when
 * it arrives, and after one accepted click it slides to -1364 and loads the scene for that button.
 * Start clears the chosen level whenever more than one level exists. OnClick checks the Play
 * button against the saved control scheme and the level selection before it accepts the click. The
 * name that OnClick stores in selected starts AnimateExit, and AnimateExit passes it to OnExit
 * once Content reaches its target.
 */
using System;
using System.Text;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class MainMenu : MonoBehaviour {
    private GameObject content;
    private string selected;
    private bool entered;
    private bool exited;
    public MainMenu() {
        // Empty, not null, because every method reads its Length; empty means nothing has been
        // chosen.
        this.selected = string.Empty;
    }
    //-----------------------------------------------------------------------------------------------
    public void Awake() {
        Startup.Init();
        SingleTouch.Instance().EnableInput(false);
        content = transform.Find("Content").gameObject;
        // set to bottom
        float y = 1364;
        Vector3 vector = content.transform.localPosition;
        vector.y = y;
        content.transform.localPosition = vector;
    }
    //-----------------------------------------------------------------------------------------------
    public void Start() {
        // reset level to initial
        if(Levels.Instance().levels.Length > 1)
            Levels.Instance().Select(string.Empty);
    }
    //-----------------------------------------------------------------------------------------------
    public void Update() {
        AnimateEnter();
        AnimateExit();
    }
    //-----------------------------------------------------------------------------------------------
    public void AnimateEnter() {
        if(this.entered)
            return;
        if(this.selected.Length > 0)
            return;
        var target = 0f;
        // Speed is fifteen times the remaining distance, clamped to 100..2500: 2500 at the start,
        // 750 at y 50.
        var speed = Mathf.Abs(content.transform.localPosition.y - target);
        speed *= 15;
        if(speed > 2500)
            speed = 2500f;
        if(speed < 100)
            speed = 100f;
        var y = content.transform.localPosition.y - speed * Time.deltaTime;
        if(y <= target) {
            y = target;
            this.entered = true;
        }
        var vector = content.transform.localPosition;
        vector.y = y;
        content.transform.localPosition = vector;
        if(!this.entered)
            return;
        // Input, turned off in Awake, returns only once the slide-in has finished.
        SingleTouch.Instance().EnableInput(true);
    }
    //-----------------------------------------------------------------------------------------------
    public void AnimateExit() {
        if(this.exited)
            return;
        if(this.selected.Length == 0)
            return;
        var target = -1364;
        // Exit speed starts at the 100 floor at y 0 and reaches the 2500 cap by about y -167.
        var speed = Mathf.Abs(target) - Mathf.Abs(content.transform.localPosition.y - target);
        speed *= 15;
        if(speed > 2500)
            speed = 2500f;
        if(speed < 100)
            speed = 100f;
        var y = content.transform.localPosition.y - speed * Time.deltaTime;
        if(y <= target) {
            y = target;
            this.exited = true;
        }
        var vector = content.transform.localPosition;
        vector.y = y;
        content.transform.localPosition = vector;
        if(this.exited){
            OnExit();
        }
    }
    //-----------------------------------------------------------------------------------------------
    public void OnClick(string target) {
        // Only the first click after entry is handled.
        if(!this.entered)
            return;
        if(this.selected.Length > 0)
            return;
        // Play is stopped twice. With no saved control scheme it opens the default-scheme popup
        // and plays a click. With more than one level and none selected it opens the level popup
        // with no sound. In both cases selected stays empty, so the menu stays put and can be
        // clicked again.
        if(target == "BtnPlay") {
            var controlScheme = PlayerPrefs.GetString("ControlScheme");
            if(string.IsNullOrEmpty(controlScheme) || controlScheme.Length == 0) {
                Sound.Instance().sfxClickButton.Play();
                Popups.Instance().Open("Popups/PopupDefaultControlScheme");
                return;
            }
            // to play you must select a level first
            if(Levels.Instance().levels.Length > 1 && Levels.Instance().selected == null) {
                Popups.Instance().Open("Popups/PopupSelectLevel");
                return;
            }
        }
        this.selected = target;
        // Turning off every child collider blocks other buttons while the exit plays.
        var _colliders = gameObject.GetComponentsInChildren(typeof(Collider));
        for(var i = 0; i < _colliders.Length; i++) {
            ((Collider)_colliders[i]).enabled = false;
        }
        // if a level was selected before, no click sound
        if(Levels.Instance().levels.Length > 1 && Levels.Instance().selected != null)
            return;
        // The click sound is skipped for any button whenever several levels exist and one is
        // selected.
        Sound.Instance().sfxClickButton.Play();
    }
    //-----------------------------------------------------------------------------------------------
    public void OnExit() {
        // Each button name maps to one scene. Play goes to the advertisement loading screen, which
        // then loads Gameplay. Unknown names load nothing.
        if(this.selected == "BtnBack") {
            Scenes.Instance().LoadScene("Title");
        }
        else if(this.selected == "BtnInstructions") {
            Scenes.Instance().LoadScene("Instructions");
        }
        else if(this.selected == "BtnOptions") {
            Scenes.Instance().LoadScene("Options");
        }
        else if(this.selected == "BtnPlay") {
            Scenes.Instance().LoadScene("LoadingWebAdvertisement");
        }
        else if(this.selected == "BtnScores") {
            Scenes.Instance().LoadScene("TopScores");
        }
        else if(this.selected == "BtnShop") {
            Scenes.Instance().LoadScene("Shop");
        }
        else if(this.selected == "BtnTrophies") {
            Scenes.Instance().LoadScene("Trophies");
        }
    }
}
