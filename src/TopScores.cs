/*
 * Shows the global leaderboard and the player's personal best. Content slides in from y 1364, and
 * the category toggle starts a Leaderboards download. Scores then polls every frame until the
 * result can be written into two parallel text columns. A chosen button slides the content out to
 * -1364, and OnExit loads Title or MainMenu. The text "Downloading scores..." also marks that a
 * result is still pending, so any code that rewrites txtNames ends the polling.
 */
using UnityEngine;

[System.Serializable]
public class TopScores : MonoBehaviour
	{
		private GameObject content;
		private string selected = string.Empty;
		private bool entered;
		private bool exited;
		
		private TextMesh txtNames;
		private TextMesh txtScores;
		
		private string category = string.Empty;
		private GameObject btnToggleCategory;
		
		public virtual void Awake ()
			{
				Startup.Init ();
				SingleTouch.Instance ().EnableInput (false);
				
				content = transform.Find ("Content").gameObject;
				Vector3 contentPos = content.transform.localPosition;
				contentPos.y = 1364;
				content.transform.localPosition = contentPos;
				
				txtNames = (TextMesh) content.transform.Find ("TxtNames").gameObject.GetComponent (typeof(TextMesh));
				txtScores = (TextMesh) content.transform.Find ("TxtScores").gameObject.GetComponent (typeof(TextMesh));
				btnToggleCategory = content.transform.Find ("BtnToggleCategory").gameObject;
				
				// category is still empty here, so the first download is the "Game" board.
				OnClickBtnToggleCategory ();
			}
		
		public virtual void Start ()
			{
				var textPlayer = string.Empty;
				var playerBest = PlayerPrefs.GetInt ("PersonalBest");
				
				// A stored best of 0 counts as no score and shows "N/A"; any other value is
				// formatted by Math2.GetIntFormatted with "  yds" appended.
				if (playerBest != 0) {
					textPlayer = Math2.GetIntFormatted (playerBest) + "  yds";
				} else {
					textPlayer = "N/A";
				}
				
				TextMesh txtPlayer = (TextMesh) content.transform.Find ("TxtPlayer").gameObject.GetComponent (typeof(TextMesh));
				
				txtPlayer.text = textPlayer;
			}
		
		public virtual void Update ()
			{
				AnimateEnter ();
				AnimateExit ();
				Scores ();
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
				
				// 15 times the gap, clamped to 100..2500 units/s, snapping to 0 on the frame it
				// would pass it.
				var dist = Mathf.Abs (content.transform.localPosition.y - destY);
				
				dist *= 15;
				
				if (dist > 2500) {
					dist = 2500;
				}
				
				if (dist < 100) {
					dist = 100;
				}
				
				float valY = content.transform.localPosition.y - dist * Time.deltaTime;
				
				if (valY <= destY) {
					valY = destY;
					entered = true;
				}
				
				Vector3 contentPos = content.transform.localPosition;
				contentPos.y = valY;
				content.transform.localPosition = contentPos;
				
				if (!entered) {
					return;
				}
				
				// Input is always enabled on arrival, with no popup check here.
				SingleTouch.Instance ().EnableInput (true);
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
				
				// Speed rises with the distance covered from y 0: 100 units/s at first, 2500 from
				// about y -167 on, stopping at -1364.
				var dist = Mathf.Abs (destY) - Mathf.Abs (content.transform.localPosition.y - destY);
				
				dist *= 15;
				
				if (dist > 2500) {
					dist = 2500;
				}
				
				if (dist < 100) {
					dist = 100;
				}
				
				float valY = content.transform.localPosition.y - dist * Time.deltaTime;
				
				if (valY <= destY) {
					valY = destY;
					exited = true;
				}
				
				Vector3 contentPos = content.transform.localPosition;
				contentPos.y = valY;
				content.transform.localPosition = contentPos;
				
				// OnExit runs once, on the frame the content lands at -1364.
				if (exited) {
					OnExit ();
				}
			}
		
		public virtual void OnClick (string target)
			{
				// Clicks are ignored until the slide-in ends, and after the first choice.
				if (!entered) {
					return;
				}
				
				if (selected.Length > 0) {
					return;
				}
				
				selected = target;
				
				var cols = gameObject.GetComponentsInChildren (typeof(Collider));
				
				foreach (Collider col in cols) {
					col.enabled = false;
				}
				
				Sound.Instance ().sfxClickButton.Play ();
			}
		
		public virtual void OnExit ()
			{
				switch (selected) {
				case "BtnHome":                                                  
					Scenes.Instance ().LoadScene ("Title");
					break;
				
				case "BtnBack":                                                  
					Scenes.Instance ().LoadScene ("MainMenu");
					break;
				}
			}
		
		private void Scores ()
			{
				// Acts only while the placeholder is shown and Leaderboards.connection is 0. When
				// entries exist, both columns are rebuilt from scratch, one name and one score per
				// line.
				if (txtNames.text == "Downloading scores...") {
					if (Leaderboards.Instance ().connection == 0) {
						if (Leaderboards.Instance ().globalScores.Length > 0) {
							ScoreData scoreData;
							
							txtNames.text = string.Empty;
							txtScores.text = string.Empty;
							
							for (var i = 0; i < Leaderboards.Instance ().globalScores.Length; i++) {
								scoreData = Leaderboards.Instance ().globalScores [i];
								
								if (i > 0) {
									txtNames.text += "\n";
									txtScores.text += "\n";
								}
									
								var player = scoreData.player;
								
								// Names are cut to three characters, so "ABCDE" shows as "ABC",
								// and scores above 9999999 are capped at 9999999 before
								// formatting.
								if (player.Length > 3) {
									player = player.Substring (0, 3);
								}
								
								txtNames.text += player;
								
								if (scoreData.score > 9999999) {
									scoreData.score = 9999999;
								}
								
								txtScores.text += Math2.GetIntFormatted (UnityScript.Lang.UnityBuiltins.parseInt (scoreData.score)) + "  yds";
							}
						} else {
							// An empty result whose raw text is "none" leaves the column blank,
							// and any other empty result shows a failure message; either way
							// polling stops because the placeholder is gone.
							if (Leaderboards.Instance ().globalScoresRaw == "none") {
								txtNames.text = string.Empty;
							} else {
								txtNames.text = "Unable to download.";
							}
						}
					}
				}
			}
		
		public virtual void OnClickSocialMedia (string target)
			{
				// The stored personal best goes to the share call as is, 0 included when none
				// exists.
				var personalBest = PlayerPrefs.GetInt ("PersonalBest");
				
				switch (target) {
				case "BtnFacebook":
					SocialMedia.FacebookShareBest (personalBest);
					break;
				
				case "BtnTwitter":
					SocialMedia.TwitterShareBest (personalBest);
					break;
				}
			}
		
		public virtual void OnClickBtnToggleCategory ()
			{
				// Does nothing while Leaderboards.connection is non-zero, the same value Scores
				// waits on.
				if (Leaderboards.Instance ().connection != 0) {
					return;
				}
				
				txtNames.text = string.Empty;
				txtScores.text = string.Empty;
				
				txtNames.text = "Downloading scores...";
				
				// Cycles "" to "Game", "Game" to "Monthly" and "Monthly" back to "Game".
				if (category == "Game") {
					category = "Monthly";                                            
				} else if (category == "Monthly") {
					category = "Game";
				}
				
				if (category.Length == 0) {
					category = "Game";
				}
				
				StartCoroutine (Leaderboards.Instance ().LoadGlobalScores (category));
				
				// The button texture's x offset chooses which half is shown: 0 for Game, 0.5 for
				// Monthly.
				switch (category) {
				case "Game":
					var offsetGame = 0;
					Vector2 textureOffsetGame = btnToggleCategory.renderer.material.mainTextureOffset;
					textureOffsetGame.x = offsetGame;
					btnToggleCategory.renderer.material.mainTextureOffset = textureOffsetGame;
					break;
				
				case "Monthly":
					var offsetMonthly = 0.5f;
					Vector2 textureOffsetMonthly = btnToggleCategory.renderer.material.mainTextureOffset;
					textureOffsetMonthly.x = offsetMonthly;
					btnToggleCategory.renderer.material.mainTextureOffset = textureOffsetMonthly;
					break;
				}
			}
	}
