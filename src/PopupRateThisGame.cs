/*
 * Shows a rate prompt whose Content child slides down from y 1364 to 0 while game time is paused,
 * then acts on the chosen button. OnClick records the choice, locks the buttons, and then either
 * leaves for the Title scene through OnExit or stores the version and opens a store page. After
 * the store page, the app's resume reported by OnApplicationPause is what loads the Title scene.
 * All movement uses DeltaTime's real-time step, because the time scale is zero.
 */
using UnityEngine;
using System;

[Serializable]
public class PopupRateThisGame : MonoBehaviour {

	// private
	private GameObject content;
    private string selected = string.Empty;
    private bool entered = false;
    private bool exited = false;

    private float currentTime = -1;
    private float deltaTime;

    private int version;
	
    public void Awake() {

		Startup.Init();        
        Time.timeScale = 0;

        // Keeps only the text before the first '(', which drops a suffix such as the one added to
        // instantiated copies.
        name = name.Split("("[0])[0];

        content = transform.Find("Content").gameObject;

        int bound = 1364;
        Vector3 position = content.transform.localPosition;
        position.y = bound;
        content.transform.localPosition = position;

    }

    public void Start() {
        
    }

    public void Update() {

        DeltaTime();
        AnimateEnter();

    }

    public void AnimateEnter() {
                
        if(entered) return;

        if(selected.Length != 0) return; 

        float target = 0;

        // Speed is 15 times the remaining distance, held within 100..2500 units per second: at
        // 1364 it is 2500, at 100 it is 1500, and at 5 it is 100, so the panel still lands on 0
        // instead of easing forever.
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

        // For y between 0 and 1364 this equals y itself, so the speed starts at the 100 floor from
        // 0 and reaches the 2500 cap once y passes about 167 (167 * 15 = 2505).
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
        
        // The close button is treated as 'remind me': leave without storing anything.
        if(target == "BtnClose") target = "BtnRemindMe";

        selected = target;

        // Turning off every collider under Content stops further taps once a choice is made.
        Component[] colliders = content.GetComponentsInChildren(typeof(Collider));
        for(int i = 0; i < colliders.Length; i++) (colliders[i] as Collider).enabled = false;
        
        Sound.Instance().sfxClickButton.Play();

        switch(selected) {

            case "BtnRateGame":
            // Stores the value given through SetVersion; it stays 0 if SetVersion was never
            // called.
            PlayerPrefs.SetInt("LastRatedVersion", version);
            Application.OpenURL("market://details?id=com.solsanex.endlessblitz&reviewId=0");
            break;

            case "BtnRemindMe":
            OnExit();
            break;

            case "BtnNever":
            PlayerPrefs.SetInt("NeverReview", 1);
            OnExit();
            break;

        }

    }

    public void OnApplicationPause(bool pause) { 

		// Resuming with a recorded choice, for example after the store page opened, sends the
		// player to the Title scene.
		if(!pause) {
		
            if(selected.Length != 0) OnExit();

		}

	}

	public void OnExit() {
		Scenes.Instance().LoadScene("Title");
	}

    public void DeltaTime() {

        // The first call seeds the clock, so its step is 0. Real time is used because the scaled
        // delta stays 0 while timeScale is 0, and each step is capped at maximumDeltaTime so a
        // stall can't make the panel jump.
        if(currentTime < 0) currentTime = Time.realtimeSinceStartup;
        deltaTime = Time.realtimeSinceStartup - currentTime;
        currentTime = Time.realtimeSinceStartup;
        if(deltaTime > Time.maximumDeltaTime) deltaTime = Time.maximumDeltaTime;

    }

    public void SetVersion(int value) {
        version = value;
    }
}
