/*
 * Shows the splash screen for at least two seconds, then waits until advertisements report loaded
 * before moving on to the Title scene. At that point it may open a rate-this-game popup instead,
 * in which case no scene is loaded here. Setting selected makes the whole decision run only once.
 */
using UnityEngine;

using System; // needed for [Serializable] attributes

using System.Collections; // needed to use IEnumerator

using System.Collections.Generic; // needed to use List

using System.IO; // needed to manipulate streams of data

using System.Text.RegularExpressions; // needed to use Regex class

using System.Linq; // needed to use Contains, Count, etc. with object[]

[Serializable]
public class Splash : MonoBehaviour {
    private string selected = String.Empty;
    private float time;

    public virtual void Awake() {
        Startup.Init();
        time = 2;
    }

    public virtual void Update() {
        if (selected.Length != 0) return;
        if (time > 0) {
            time -= Time.deltaTime;
            if (time <= 0) time = 0; else return;
        }
        if (!Advertisements.Instance().loaded) return;
        selected = "Title";
        PopupRateThisGame popupRateThisGame = null;
        // The prompt is skipped when NeverReview is set or when the stored LastRatedVersion equals
        // this version.
        if (0 == PlayerPrefs.GetInt("NeverReview")) {
            var version = 4;
            if (PlayerPrefs.GetInt("LastRatedVersion") != version) {
                var previousTimestamp = PlayerPrefs.GetString("DateSinceRatingPrompt");
                var currentTimestamp = DateTime.Now.ToString();
                // The launch counter caps at 3. The prompt needs the counter at 3, a gap since the
                // last prompt that rounds to at least one day, and network access. For example, a
                // stored count of 2 becomes 3, and with 1 day passed the popup opens and both
                // counter and timestamp reset; otherwise the capped count is saved.
                var retries = PlayerPrefs.GetInt("LaunchesSinceRatingPrompt") + 1;
                var maxRetries = 3;
                if (retries > maxRetries) retries = maxRetries;
                var daysPassed = (int)Mathf.Round((float)(DateTime.Parse(currentTimestamp) - DateTime.Parse(previousTimestamp)).TotalDays);
                if (retries >= maxRetries && daysPassed >= 1 && Application.internetReachability != NetworkReachability.NotReachable) {
                    PlayerPrefs.SetString("DateSinceRatingPrompt", currentTimestamp);
                    PlayerPrefs.SetInt("LaunchesSinceRatingPrompt", 0);
                    popupRateThisGame = (PopupRateThisGame)Popups.Instance().Open("Popups/PopupRateThisGame").GetComponent(typeof(PopupRateThisGame));
                    popupRateThisGame.SetVersion(version);
                } else PlayerPrefs.SetInt("LaunchesSinceRatingPrompt", retries);
            }
        }
        if (popupRateThisGame != null) return;
        Scenes.Instance().LoadScene(selected);
    }

    public virtual void OnClick(string target) {
        if (target == "BtnBack") Application.Quit();
    }
}
