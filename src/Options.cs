/*
 * Runs the options screen with the same slide-in and slide-out of Content and the same
 * single-click exit to Title or MainMenu. Start loads the control scheme and both volumes from
 * PlayerPrefs into fields, then draws the scheme buttons and volume sliders from those fields.
 * Scheme clicks and volume changes update the field and PlayerPrefs together, and a scheme click
 * redraws the buttons at once. OnClickControlScheme lowercases its input because
 * RenderControlScheme compares against lowercased object names.
 */
using System;
using System.Text;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class Options : MonoBehaviour {
    private GameObject content;
    private string selected;
    private bool entered;
    private bool exited;
    private string controlScheme;
    private float sfx;
    private float music;
    public Options() {
        // Empty means no exit button has been chosen yet.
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
        // PlayerPrefs returns an empty string and 0 for keys never saved, so a first visit starts
        // with an empty scheme and both volumes at 0.
        this.controlScheme = PlayerPrefs.GetString("ControlScheme");
        this.sfx = PlayerPrefs.GetFloat("Sfx");
        this.music = PlayerPrefs.GetFloat("Music");
        RenderOptions();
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
        // Input, turned off in Awake, comes back only when Content reaches 0.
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
        // Only the first click after entry leaves the screen, and turning off every child collider
        // blocks further clicks while the exit plays, scheme buttons included.
        if(!this.entered)
            return;
        if(this.selected.Length > 0)
            return;
        this.selected = target;
        var _colliders = gameObject.GetComponentsInChildren(typeof(Collider));
        for(var i = 0; i < _colliders.Length; i++) {
            ((Collider)_colliders[i]).enabled = false;
        }
        Sound.Instance().sfxClickButton.Play();
    }
    //-----------------------------------------------------------------------------------------------
    public void OnExit() {
        // Names other than these two load nothing.
        if(this.selected == "BtnHome") {
            Scenes.Instance().LoadScene("Title");
        }
        else if(this.selected == "BtnBack") {
            Scenes.Instance().LoadScene("MainMenu");
        }
    }
    //-----------------------------------------------------------------------------------------------
    public void OnClickControlScheme(string value) {
        // The value is lowercased so it matches the lowercased object names in
        // RenderControlScheme, and the redraw moves the highlight straight away.
        SetControlScheme(value.ToLower());
        RenderControlScheme();
    }
    //-----------------------------------------------------------------------------------------------
    public void SetControlScheme(string value) {
        // The value is stored as given; a value with capitals never equals a lowercased child
        // name, so no button would be highlighted.
        this.controlScheme = value;
        PlayerPrefs.SetString("ControlScheme", this.controlScheme);
    }
    //-----------------------------------------------------------------------------------------------
    public void SetVolume(string type, float value) {
        // Only the types "Sfx" and "Music" are stored, and any other type is ignored; each change
        // is written to PlayerPrefs at once, with no separate save step.
        if(type == "Sfx") {
            sfx = value;
            PlayerPrefs.SetFloat("Sfx", sfx);
        }
        else if(type == "Music") {
            music = value;
            PlayerPrefs.SetFloat("Music", music);
        }
    }
    //-----------------------------------------------------------------------------------------------
    private void RenderOptions() {
        // Called from Start after the fields are loaded, so both parts draw from the fields and
        // not from PlayerPrefs.
        RenderControlScheme();
        RenderAudio();
    }
    //-----------------------------------------------------------------------------------------------
    private void RenderAudio() {
        // This looks up the scene object named "Content" by name instead of using the cached
        // field.
        var content = GameObject.Find("Content");
        var audios = (Options_Slider_Audio[])null;
        // get all available sliders
        var _audios = new UnityScript.Lang.Array(content.GetComponentsInChildren(typeof(Options_Slider_Audio)));
        audios = (Options_Slider_Audio[])_audios.ToBuiltin(typeof(Options_Slider_Audio));
        for(var i = 0; i < audios.Length; i++) {
            var audio = audios[i];
            // A slider takes its value from the name of its parent; a slider under any other
            // parent is left untouched.
            var name = audio.transform.parent.name;
            // set sfx volume
            if(name == "Sfx") {
                audio.Render(sfx);
            }
            // set music volume
            else if(name == "Music") {
                audio.Render(music);
            }
        }
    }
    //-----------------------------------------------------------------------------------------------
    private void RenderControlScheme() {
        // Only children that have a collider count as scheme buttons. The one whose lowercased
        // name equals the stored scheme is tinted red and its collider turned off, so it cannot be
        // picked again. Every other one is set to white with its collider on, so only the matching
        // button is left disabled.
        var parent = GameObject.Find("ControlSchemes");
        foreach(Transform transform in parent.transform) {
            if(transform.gameObject.collider) {
                if(transform.gameObject.name.ToLower() == this.controlScheme) {
                    transform.gameObject.renderer.material.color = new Color(230f / 255, 25f / 255, 57f / 255, 1);
                    transform.collider.enabled = false;
                }
                else {
                    transform.gameObject.renderer.material.color = new Color(1, 1, 1, 1);
                    transform.collider.enabled = true;
                }
            }
        }
    }
}
