/*
 * Shows a level picker whose Content slides in from y 1364 to 0 while game time is paused. Tapping
 * a level runs OnClickLevel, which stores the choice in Levels and redraws the level buttons. It
 * then records the tap through OnClick, which locks every button and starts the exit slide. When
 * the slide reaches the top, OnExit sends OnClick with BtnPlay to the Scene-tagged object and
 * closes the popup through Popups.
 */
using UnityEngine;
using System;

[Serializable]
public class PopupSelectLevel : MonoBehaviour {

	// private
	private GameObject content;
    private string selected = string.Empty;
    private bool entered = false;
    private bool exited = false;
	
    private float currentTime = -1;
    private float deltaTime;

    public void Awake() {

		Startup.Init();        
        Time.timeScale = 0;

        // Keeps only the text before the first '(', which drops a suffix such as the one added to
        // instantiated copies.
        name = name.Split("("[0])[0];

        content = transform.Find("Content").gameObject;

        float offset;
        int bound = 1364;
        Vector3 position = content.transform.localPosition;
        position.y = bound;
        content.transform.localPosition = position;
        offset = SingleTouch.Instance().GetCroppedPixels2();

    }

    public void Start() {
        
    }

    public void Update() {

        DeltaTime();
        AnimateEnter();
        AnimateExit();

    }

    public void AnimateEnter() {
                
        if(entered) return;

        if(selected.Length != 0) return; 

        float target = 0;

        // Speed is 15 times the remaining distance, clamped to 100..2500: 2500 from 1364, down to
        // 100 near 0.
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

        if(exited) OnExit();

    }

    public void OnClick(string target) {
        
        // The close button does nothing here; any other target sets a selection, which starts the
        // exit slide.
        if(target == "BtnClose") return;

        selected = target;

        Component[] colliders = content.GetComponentsInChildren(typeof(Collider));
        for(int i = 0; i < colliders.Length; i++) (colliders[i] as Collider).enabled = false;
        
        Sound.Instance().sfxClickButton.Play();

    }

    public void OnExit() {
		// DontRequireReceiver keeps SendMessage from reporting an error when nothing on the scene
		// object handles OnClick.
		GameObject.FindWithTag("Scene").SendMessage("OnClick", "BtnPlay", SendMessageOptions.DontRequireReceiver);

        Popups.Instance().Close(string.Empty);
    }

    public void OnClickLevel(string value) {

        Levels.Instance().Select(value);

        // Redrawing before OnClick matters: RenderLevel re-enables the colliders of unselected
        // levels, and OnClick then disables every collider under Content.
        RenderLevel();

        OnClick(value);

    }

    void RenderLevel() {

        GameObject container = content.transform.Find("Levels").gameObject;
        foreach(Transform t in container.transform) {
            // Children without a collider are skipped, so only tappable entries are recoloured.
            if(!t.gameObject.collider) continue;
            // The selected level gets the highlight colour and its collider turned off; every
            // other entry goes white and tappable.
            if(t.gameObject.name == Levels.Instance().selected.name) {
                t.gameObject.renderer.material.color = new Color(0.902f, 0.098f, 0.224f, 1);
                t.collider.enabled = false;
                continue;
            }
            t.gameObject.renderer.material.color = new Color(1, 1, 1, 1);
            t.collider.enabled = true;
        }
    }

    public void DeltaTime() {

        // Real-time step: the first call gives 0, and each step is capped at maximumDeltaTime,
        // because timeScale is 0.
        if(currentTime < 0) currentTime = Time.realtimeSinceStartup;
        deltaTime = Time.realtimeSinceStartup - currentTime;
        currentTime = Time.realtimeSinceStartup;
        if(deltaTime > Time.maximumDeltaTime) deltaTime = Time.maximumDeltaTime;

    }

}
