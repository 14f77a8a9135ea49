/*
 * Builds the trophy screen. Awake fills the yard and coin totals from PlayerPrefs and creates one
 * list entry per achievement in the XML/achievements resource. Start offsets the bottom-anchored
 * pieces by the cropped pixel height. Update runs the same slide-in from y 1364 and slide-out to
 * -1364 as the other menus. Each entry is placed at the height of the previous entry's hidden
 * Rule2 marker, and the last entry sets the scroll pane's range.
 */
using UnityEngine;

[System.Serializable]
public class Trophies : MonoBehaviour
	{
		public GameObject prefabTrophy;
		public GameObject prefabContest;
		
		private GameObject content;
		private string selected = string.Empty;
		private bool entered;
		private bool exited;
		
		public virtual void Awake ()
			{
				Startup.Init ();
				SingleTouch.Instance ().EnableInput (false);
				
				content = transform.Find ("Content").gameObject;
				Vector3 contentPos = content.transform.localPosition;
				contentPos.y = 1364;
				content.transform.localPosition = contentPos;
				
				((TextMesh) GameObject.Find ("Yards").gameObject.GetComponent (typeof(TextMesh))).text = Math2.GetIntFormatted (PlayerPrefs.GetInt ("Yards"));
				((TextMesh) GameObject.Find ("YardsNewYork").gameObject.GetComponent (typeof(TextMesh))).text = Math2.GetIntFormatted (PlayerPrefs.GetInt ("YardsNewYork"));
				((TextMesh) GameObject.Find ("Coins").gameObject.GetComponent (typeof(TextMesh))).text = Math2.GetIntFormatted (PlayerPrefs.GetInt ("CoinsSpent"));
				
				((TextMesh) GameObject.Find ("LabelYards").gameObject.GetComponent (typeof(TextMesh))).text += "\n Harbor Stadium";
				((TextMesh) GameObject.Find ("LabelYardsNewYork").gameObject.GetComponent (typeof(TextMesh))).text += "\n NYC";
				
				LoadTrophies ();
			}
		
		public virtual void Start ()
			{
				// The full cropped height is added to the world y of the bottom mask, the home
				// button, and the accessory pane's mask and down arrow, not half of it as on the
				// title screen.
				var bottomY = SingleTouch.Instance ().GetCroppedPixels3 ();
				
				var y = 0f;
				Vector3 pos;
				y = content.transform.Find ("MaskBottom").position.y + bottomY;
				pos = content.transform.Find ("MaskBottom").position;
				pos.y = y;
				content.transform.Find ("MaskBottom").position = pos;
				
				y = content.transform.Find ("TopLayer").Find ("BtnHome").position.y + bottomY;
				pos = content.transform.Find ("TopLayer").Find ("BtnHome").position;
				pos.y = y;
				content.transform.Find ("TopLayer").Find ("BtnHome").position = pos;
				
				var parentScrollPane = content.transform.Find ("ScrollPaneAccessories");
				
				y = parentScrollPane.Find ("MaskBottom").position.y + bottomY;
				pos = parentScrollPane.Find ("MaskBottom").position;
				pos.y = y;
				parentScrollPane.Find ("MaskBottom").position = pos;
				
				y = parentScrollPane.Find ("ArrowDown").position.y + bottomY;
				pos = parentScrollPane.Find ("ArrowDown").position;
				pos.y = y;
				parentScrollPane.Find ("ArrowDown").position = pos;
			}
		
		public virtual void Update ()
			{
				AnimateEnter ();
				AnimateExit ();
			}
		
		public virtual void AnimateEnter ()
			{
				if (entered) {
					return;
				}
				
				if (selected.Length > 0) {
					return;
				}
				
				var destY = 0f;
				
				// 15 times the gap, clamped to 100..2500 units/s: from 1364 the content moves at
				// 2500 until about 167 units above 0, then eases in and snaps to 0.
				var dist = Mathf.Abs (content.transform.localPosition.y - destY);
				
				dist *= 15;
				
				if (dist > 2500) {
					dist = 2500;
				}
										
				if (dist < 100) {
					dist = 100;
				}

				var valY = content.transform.localPosition.y - dist * Time.deltaTime;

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

				// Input returns only once the content is fully in place.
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
				
				var destY = 0f - 1364;
				
				// Reverse easing: speed is 15 times the distance already covered from 0, so the
				// content starts at the 100 floor and hits the 2500 cap by y -167.
				var dist = Mathf.Abs (destY) - Mathf.Abs (content.transform.localPosition.y - destY);

				dist *= 15;
				
				if (dist > 2500) {
					dist = 2500;
				}
				
				if (dist < 100) {
					dist = 100;
				}
				
				var valY = content.transform.localPosition.y - dist * Time.deltaTime;
				
				if (valY <= destY) {
					valY = destY;
					exited = true;
				}

				Vector3 contentPos = content.transform.localPosition;
				contentPos.y = valY;
				content.transform.localPosition = contentPos;

				// Fires once; exited stops further calls.
				if (exited) {
					OnExit ();
				}
			}
		
		public virtual void OnClick (string target)
			{
				// Only the first click after arrival counts; later ones are ignored because
				// selected is set and every child collider is disabled.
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
				switch (selected)
					{
					case "BtnHome":
						Scenes.Instance ().LoadScene ("Title");
						break;
					
					case "BtnBack":
						Scenes.Instance ().LoadScene ("MainMenu");
						break;
					}
			}
		
		private void LoadTrophies ()
			{
				var scroll = (ScrollPaneSmoothVertical) content.transform.Find ("ScrollPane").gameObject.GetComponent (typeof(ScrollPaneSmoothVertical));
				
				// Subtracted from the last entry's depth when the scroll range is computed.
				float offset = 58;
				
				var res = ((TextAsset) Resources.Load ("XML/achievements", typeof(TextAsset))).text;
				
				var xp = new XMLParser ();
				
				var doc = xp.Parse (res);
				
				GameObject trophyRulePrevious = null;
				
				// Each achievement node under doc>achievements becomes one entry, in file order.
				var nodes = doc.GetNodeList ("doc>0>achievements>0>achievement");
				
				for (var i = 0; i < nodes.length; i++) {
					var node = nodes [i] as XMLNode;
					
					var type = node.GetValue ("@type");
					
					GameObject trophy;
					
					// Only the type "Contest" gets the contest prefab; every other type uses the
					// regular trophy prefab.
					switch (type) {
					case "Contest":
						trophy = (GameObject) Instantiate (prefabContest);
						break;
					
					default:
						trophy = (GameObject) Instantiate (prefabTrophy);
						break;
					}
					
					string description;
					
					trophy.transform.parent = scroll.transform;
					
					// Each entry starts at the scroll pane's origin, and every later one then
					// takes the world y of the previous entry's Rule2, so it begins where that
					// marker sits.
					trophy.transform.localPosition = new Vector3 (0, 0, 0);
					
					if (trophyRulePrevious) {
						Vector3 trophyPos = trophy.transform.position;
						trophyPos.y = trophyRulePrevious.transform.position.y;
						trophy.transform.position = trophyPos;
					}
					
					TextMesh txtLabel1 = (TextMesh) trophy.transform.Find ("Label1").gameObject.GetComponent (typeof(TextMesh));
					TextMesh txtLabel2 = (TextMesh) trophy.transform.Find ("Label2").gameObject.GetComponent (typeof(TextMesh));
					
					txtLabel1.text = node.GetValue ("@label1");
					txtLabel2.text = node.GetValue ("@label2");
					
					// The description is wrapped by Text.AddLineBreaks at a width of 42.
					description = Text.AddLineBreaks (node.GetValue ("@description"), 42);
					
					TextMesh txtDescription = (TextMesh) trophy.transform.Find ("Description").gameObject.GetComponent (typeof(TextMesh));
					
					txtDescription.text = description;
					
					var strReward = node.GetValue ("@reward");
					
					TextMesh txtReward = (TextMesh) trophy.transform.Find ("Reward").gameObject.GetComponent (typeof(TextMesh));
					
					// The reward attribute is parsed to an int before formatting and shown as
					// "Reward: <n> coins".
					txtReward.text = "Reward: " + Math2.GetIntFormatted (UnityScript.Lang.UnityBuiltins.parseInt (strReward)) + " coins";
					
					var imageObj = trophy.transform.Find ("Icon").gameObject;
					
					imageObj.renderer.material.mainTexture = (Texture2D) Resources.Load ("Trophies/" + node.GetValue ("@image"), typeof(Texture2D));
					
					// Unlock state is the pref named "Achievement" + type + goal, so type
					// "Contest" with goal "5" reads "AchievementContest5"; a non-zero value shifts
					// the icon texture by 0.5 to show its other half.
					var valStored = PlayerPrefs.GetInt ("Achievement" + type + node.GetValue ("@goal"));
					
					if (valStored != 0) {
						var offsetIcon = 0.5f;
						Vector2 textureOffset = imageObj.renderer.material.mainTextureOffset;
						textureOffset.x = offsetIcon;
						imageObj.renderer.material.mainTextureOffset = textureOffset;
					}
					
					// The first entry hides its Rule1, and every entry hides Rule2, which stays
					// only as a position marker for the next entry.
					if (i == 0) {
						trophy.transform.Find ("Rule1").gameObject.renderer.enabled = false;
					}
					
					trophyRulePrevious = trophy.transform.Find ("Rule2").gameObject;
					trophyRulePrevious.renderer.enabled = false;
					
					// After the last entry the scroll range is set: inner is 767 minus the cropped
					// pixels, and outer is |Rule2 local y| + |entry local y| - 58, e.g. 116 + 580
					// - 58 = 638. With no achievement nodes this never runs.
					if (i == nodes.length - 1) {
						var inner = 767f - SingleTouch.Instance ().GetCroppedPixels3 ();
						var outter = Mathf.Abs (trophyRulePrevious.transform.localPosition.y) + Mathf.Abs (trophy.transform.localPosition.y) - offset;
						
						scroll.Reset (inner, outter);
					}
				}
			}
	}
