/*
 * Maps the Android back key, which Unity reports as Escape, to a click on the active screen;
 * Instance creates one handler object on first call and keeps it across scene loads.
 */
using UnityEngine;

[System.Serializable]
public class AndroidHardwareButtons : MonoBehaviour
	{
		[System.NonSerialized] private static AndroidHardwareButtons instance;
		
		public virtual void Update ()
			{
				if (Input.GetKeyDown (KeyCode.Escape)) {
					GameObject obj = null;
					
					// An open popup or a paused game (timeScale 0) swallows the press; otherwise
					// Title quits on BtnBack, while TopScores and Trophies begin leaving for
					// MainMenu.
					obj = GameObject.FindWithTag ("Popup");
					
					if (obj) {
						return;
					}
					
					if (Time.timeScale == 0) {
						return;
					}
					
					
					obj = GameObject.FindWithTag ("Scene");
					
					if (obj) {
						obj.SendMessage ("OnClick", "BtnBack", SendMessageOptions.DontRequireReceiver);
					}
				}
			}
		
		public static AndroidHardwareButtons Instance ()
			{
				if (instance == null) {
					instance = (AndroidHardwareButtons) new GameObject ("AndroidHardwareButtons").AddComponent (typeof(AndroidHardwareButtons));
					DontDestroyOnLoad (instance);
				}
				
				return instance;
			}
	}
