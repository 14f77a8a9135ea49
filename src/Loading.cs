/*
 * Stops game time and, after a quarter second of real time, reports the scene load as complete,
 * only once.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class Loading : MonoBehaviour {
    private float startTime;
    private bool started;
    private bool ended;
    private float buffer;
    public Loading() {
        this.buffer = 0.25f;
    }
    //-----------------------------------------------------------------------------------------------
    public void Awake() {
        Startup.Init();
        Time.timeScale = 0;
        startTime = Time.realtimeSinceStartup;
        started = true;
    }
    //-----------------------------------------------------------------------------------------------
    public void Update() {
        if(!started)
            return;
        if(ended)
            return;
        // Real time is used because time scale 0 freezes scaled time; ended keeps the completion
        // call to a single frame.
        var time = Time.realtimeSinceStartup - this.startTime;
        if(time > this.buffer){
            ended = true;
            Scenes.Instance().OnLoadSceneComplete();
        }
    }
}
