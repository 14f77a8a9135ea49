/*
 * Runs the instructions screen: its Content child starts at local y 1364, slides down to 0, and
 * after one button click slides on down to -1364 and then loads another scene. Awake turns touch
 * input off, places Content and saves 1 under "Instructions". Update calls AnimateEnter and
 * AnimateExit every frame, and the state of selected decides which one moves Content. AnimateEnter
 * turns input back on once Content reaches 0. OnClick stores the button name, which starts
 * AnimateExit, and AnimateExit hands that name to OnExit when Content arrives.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class Instructions : MonoBehaviour {
    private GameObject content;
    private string selected;
    private bool entered;
    private bool exited;
    /// <summary>
    /// Selected starts empty, not null, because every method reads its Length; empty means no
    /// button has been chosen yet.
    /// </summary>
    public Instructions() {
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
        PlayerPrefs.SetInt("Instructions", 1);
    }
    //-----------------------------------------------------------------------------------------------
    public void Start() {}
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
        // Speed is fifteen times the distance left, clamped to 100..2500 units per second, so the
        // slide eases in: at y 1364 it is 20460, capped to 2500; at y 50 it is 750; within about
        // 6.7 units of 0 it sits at the 100 floor.
        var speed = Mathf.Abs(content.transform.localPosition.y - target);
        speed *= 15;
        if(speed > 2500)
            speed = 2500f;
        if(speed < 100)
            speed = 100f;
        var y = content.transform.localPosition.y - speed * Time.deltaTime;
        // An overshoot snaps to the target and marks entry done, so this method returns at once on
        // every later frame.
        if(y <= target) {
            y = target;
            this.entered = true;
        }
        var vector = content.transform.localPosition;
        vector.y = y;
        content.transform.localPosition = vector;
        if(!this.entered)
            return;
        SingleTouch.Instance().EnableInput(true);
    }
    //-----------------------------------------------------------------------------------------------
    public void AnimateExit() {
        if(this.exited)
            return;
        if(this.selected.Length == 0)
            return;
        var target = -1364;
        // Here speed grows with the distance already covered: at y 0 it is 1364 - 1364 = 0, raised
        // to 100; at y -100 it is 100 * 15 = 1500; below about y -167 it stays at the 2500 cap, so
        // the exit speeds up.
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
        // Exited is set on this same frame, so OnExit runs only once.
        if(this.exited){
            OnExit();
        }
    }
    //-----------------------------------------------------------------------------------------------
    public void OnClick(string target) {
        // Clicks count only after entry has finished, and only the first one does; turning off
        // every child collider stops other buttons from being hit while the exit plays.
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
        // Any name other than these two loads nothing.
        if(this.selected == "BtnHome") {
            Scenes.Instance().LoadScene("Title");
        }
        else if(this.selected == "BtnBack") {
            Scenes.Instance().LoadScene("MainMenu");
        }
    }
}
