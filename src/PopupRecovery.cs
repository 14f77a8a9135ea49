/*
 * Shows a recovery choice panel that slides Content in from y 1364 to 0 while game time is paused,
 * then slides it back out and reports the choice. OnClick records the pressed button and locks
 * every button under Content. Update then runs AnimateExit, whose finish calls OnExit. OnExit
 * hands the choice to the Gameplay component on the object tagged Scene.
 */
using UnityEngine;
using System;

[Serializable]
public class PopupRecovery : MonoBehaviour {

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

        // Speed is 15 times the remaining distance, clamped to 100..2500: 2500 from the start
        // height, 100 in the last few units.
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
        
        // For y in 0..1364 this is y itself, so the exit starts slow and hits the 2500 cap past y
        // ≈ 167.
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
        
        // Closing counts as declining the recovery, the same as BtnSaveIt.
        if(target == "BtnClose") target = "BtnSaveIt";

        // A nonempty selection stops AnimateEnter and lets AnimateExit run on the next Update.
        selected = target;

        Component[] colliders = content.GetComponentsInChildren(typeof(Collider));
        for(int i = 0; i < colliders.Length; i++) (colliders[i] as Collider).enabled = false;
        
        Sound.Instance().sfxClickButton.Play();

    }

    public void OnExit() {

        Gameplay gameplay = GameObject.FindWithTag("Scene").GetComponent(typeof(Gameplay)) as Gameplay;
        // If the scene object has no Gameplay component, nothing is reported.
        if(!gameplay) return;

        // BtnSaveIt reports false and BtnUseRecovery reports true; any other selection reports
        // nothing.
        switch(selected) {
            case "BtnSaveIt":
            gameplay.OnSelectRecovery(false);
            break;
            case "BtnUseRecovery":
            gameplay.OnSelectRecovery(true);
            break;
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
