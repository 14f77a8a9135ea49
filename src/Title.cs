/*
 * Drives the title screen. Content slides down from y 1364 to 0, the first two logos then slide in
 * from the left, and a chosen button slides everything down to -1364 before the matching scene
 * loads. Update runs the logo, enter and exit animations every frame. The entered, selected and
 * exited fields form a one-way sequence that gates both the animations and the clicks. Input stays
 * off until the slide-in ends, or until the new-characters popup opens for players who have not
 * seen it; the RSS feed starts loading shortly after arrival.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Title : MonoBehaviour
	{
		public GameObject[] logos = new GameObject[0];
		
		private float time;
		private int index = -1;
		
		private GameObject content;
		private string selected = string.Empty;
		private bool entered;
		private bool exited;
		
		private RssFeed rssFeed;
		
		/// <summary>
		/// Saved to the "NewCharacters" pref when the popup is shown; any lower stored value brings
		/// the popup back.
		/// </summary>
		private int newCharactersVersion = 2;
		
		public virtual void Awake ()
			{
				Startup.Init ();
				SingleTouch.Instance ().EnableInput (false);

				// Middle rises by 0.75 of this and Bottom by twice it, i.e. the full cropped
				// height: 100 cropped pixels give 50, so Middle moves 37.5 and Bottom 100.
				float halfCroppedPixels = SingleTouch.Instance ().GetCroppedPixels3 () / 2f;
				
				content = transform.Find ("Content").gameObject;
				Vector3 contentPos = content.transform.localPosition;
				contentPos.y = 1364;
				content.transform.localPosition = contentPos;
				
				GameObject objMiddle = content.transform.Find ("Middle").gameObject;
				GameObject objBottom = content.transform.Find ("Bottom").gameObject;
				
				rssFeed = (RssFeed) objBottom.transform.Find ("Rss").Find ("Feed").gameObject.GetComponent (typeof(RssFeed));
				
				Vector3 middlePos = objMiddle.transform.position;
				middlePos.y = objMiddle.transform.position.y + halfCroppedPixels * 0.75f;
				objMiddle.transform.position = middlePos;
				
				Vector3 bottomPos = objBottom.transform.position;
				bottomPos.y = objBottom.transform.position.y + halfCroppedPixels * 2;
				objBottom.transform.position = bottomPos;
				
				// Logos start 788 units left of their scene position; AnimateLogos later moves
				// them right to x 0.
				for (var i = 0; i < logos.Length; i++) {
					Vector3 logoPos = logos [i].transform.localPosition;
					logoPos.x = logos [i].transform.localPosition.x - 788;
					logos [i].transform.localPosition = logoPos;
				}
			}
		
		public virtual void Start ()
			{
				if (Levels.Instance ().levels.Length > 1) {
					Levels.Instance ().Select (string.Empty);
				}
			}
		
		public virtual void Update ()
			{
				AnimateLogos ();
				AnimateEnter ();
				AnimateExit ();
			}
		
		public virtual void AnimateLogos ()
			{
				// Logos wait until the content has arrived or a button was chosen, and freeze once
				// the exit finishes.
				if (!(entered || selected.Length > 0)) {
					return;
				}
				
				if (exited) {
					return;
				}
				
				time += Time.deltaTime;
				
				// Logo 0 starts on the first counted frame and logo 1 once 0.5 s have passed; time
				// is capped at 10.
				if (index < 0) {
					if (time >= 0) {
						index++;
					}
				}

				if (index < 1) {
					if (time >= 0.5f) {
						index++;
					}
				}

				if (time > 10) {
					time = 10;
				}

				if (index < 0) {
					return;
				}

				for (var i = 0; i <= index; i++) {
					var logo = logos [i];
					
					float destX = 0;
					
					// Speed is 20 times the remaining gap, clamped to 100..5000 units/s: from x
					// -788 that gives 15760, so the logo moves at 5000 until the gap falls below
					// 250, then eases in on the 100 floor and snaps to 0.
					var dist = Mathf.Abs (logo.transform.localPosition.x - destX);
					
					dist *= 20;
					
					if (dist > 5000) {
						dist = 5000;
					}
					
					if (dist < 100) {
						dist = 100;
					}
					
					float valX = logo.transform.localPosition.x + dist * Time.deltaTime;
					
					if (valX - destX >= 0.0f) {
						valX = destX;
					}
					
					Vector3 logoPos = logo.transform.localPosition;
					logoPos.x = valX;
					logo.transform.localPosition = logoPos;

					// Once logo 1 has landed and the stored version is older, input is enabled
					// (AnimateEnter held it back), the popup opens, and the version is saved, so
					// this fires only once.
					if (i == 1 && valX == destX && PlayerPrefs.GetInt ("NewCharacters") < newCharactersVersion) {
						SingleTouch.Instance ().EnableInput (true);
						
						Popups.Instance ().Open ("Popups/PopupNewCharacters");
						
						PlayerPrefs.SetInt ("NewCharacters", newCharactersVersion);
					}
				}
			}
		
		public virtual void AnimateEnter ()
			{
				if (entered) {
					return;
				}
				
				if (selected.Length > 0) {
					return;
				}
				
				float destY = 0;
				
				// Eases down at 15 times the gap, clamped to 100..2500 units/s: from 1364 it moves
				// at 2500 until it is within about 167 units, then slows.
				var dist = Mathf.Abs (content.transform.localPosition.y - destY);
				
				dist *= 15;
				
				if (dist > 2500) {
					dist = 2500;
				}
				
				if (dist < 100) {
					dist = 100;
				}
				
				float valY = content.transform.localPosition.y - dist * Time.deltaTime;
				
				if (valY - destY <= 0.0f) {
					valY = destY;
					entered = true;
				}
				
				Vector3 contentPos = content.transform.localPosition;
				contentPos.y = valY;
				content.transform.localPosition = contentPos;
				
				if (!entered) {
					return;
				}
				
				// Players who still owe the new-characters popup get input from AnimateLogos
				// instead, when that popup opens.
				if (PlayerPrefs.GetInt ("NewCharacters") >= newCharactersVersion) {
					SingleTouch.Instance ().EnableInput (true);
				}
				
				// Runs only once, because entered is now true and later calls return at the top.
				StartCoroutine (OnEnter ());
			}
		
		public virtual void AnimateExit ()
			{
				if (exited) {
					return;
				}
				
				if (selected.Length == 0) {
					return;
				}
				
				float destY = 0 - 1364;
				
				// Speed grows with the distance already covered, the reverse of AnimateEnter: at y
				// 0 the term is 0 and clamps to 100, and by y -167 it reaches the 2500 cap.
				var dist = Mathf.Abs (destY) - Mathf.Abs (content.transform.localPosition.y - destY);
				
				dist *= 15;
				
				if (dist > 2500) {
					dist = 2500;
				}
				
				if (dist < 100) {
					dist = 100;
				}
				
				float valY = content.transform.localPosition.y - dist * Time.deltaTime;
				
				if (valY - destY <= 0.0f) {
					valY = destY;
					exited = true;
				}
				
				Vector3 contentPos = content.transform.localPosition;
				contentPos.y = valY;
				content.transform.localPosition = contentPos;
				
				if (exited) {
					OnExit ();
				}
			}
		
		public virtual void OnClick (string target)
			{
				// Back quits at any moment, even before the content arrives or after a choice.
				if (target == "BtnBack") {
					Application.Quit ();
					return;
				}
				
				if (!entered) {
					return;
				}
				
				if (selected.Length > 0) {
					return;
				}
				
				if (target == "BtnPlay") {
					var cs = PlayerPrefs.GetString ("ControlScheme");
					
					// Without a saved control scheme, Play opens the scheme popup instead of
					// leaving.
					if (string.IsNullOrEmpty (cs) || cs.Length == 0) {
						Sound.Instance ().sfxClickButton.Play ();
						
						Popups.Instance ().Open ("Popups/PopupDefaultControlScheme");
						
						return;
					}
				}
				
				// When there are several levels, Play waits until a level is chosen.
				if (target == "BtnPlay") {
					if (Levels.Instance ().levels.Length > 1) {
						if (Levels.Instance ().selected == null) {
							Popups.Instance ().Open ("Popups/PopupSelectLevel");
							return;
						}
					}
				}
				
				// Locks in the choice; disabling every child collider blocks further taps while
				// AnimateExit runs.
				selected = target;
				
				var cols = gameObject.GetComponentsInChildren (typeof(Collider));
				
				foreach (Collider col in cols) {
					col.enabled = false;
				}
				
				// No click sound plays for any target while a level is selected among several.
				if (Levels.Instance ().levels.Length > 1) {
					if (Levels.Instance ().selected != null) {
						return;
					}
				}
				
				Sound.Instance ().sfxClickButton.Play ();
			}
		
		public virtual void OnExit ()
			{
				switch (selected) {
				case "BtnMore":                                                  
					Scenes.Instance ().LoadScene ("MainMenu");
					break;
				
				case "BtnPlay":                                                  
					Scenes.Instance ().LoadScene ("LoadingWebAdvertisement");
					break;
				
				case "BtnShop":                                                  
					Scenes.Instance ().LoadScene ("Shop");
					break;
				}
			}
		
		public virtual void OnClickSocialMedia (string target)
			{
				switch (target) {
				case "BtnFacebook":
					SocialMedia.FacebookShareGame ();
					break;
				
				case "BtnTwitter":
					SocialMedia.TwitterShareGame ();
					break;
				}
			}
		
		private IEnumerator OnEnter ()
			{
				yield return new WaitForSeconds (0.1f);
				
				StartCoroutine (rssFeed.LoadFeed ());
			}
	}
