using UnityEngine;

public class Startup : MonoBehaviour
{
	public void Awake(){
		// game settings
		//
		Application.targetFrameRate = 60;
		// A 0.025 s physics step is 40 Hz; the max delta caps one frame at about 1/30 s so a stall
		// does not run many physics steps.
		Time.fixedDeltaTime = 0.025f;
		Time.maximumDeltaTime = 0.033333335f;
		
		// iphone settings
		//
		iPhoneSettings.screenCanDarken = true;
		iPhoneKeyboard.hideInput = true;
		
		// if it's the first time the player is opening the game then initialize player prefs
		//
		if(PlayerPrefs.GetInt("Initialized")==0){
			
			// mark as initialized
			//
			PlayerPrefs.SetInt("Initialized", 1);
			
			// settings
			//
			PlayerPrefs.SetString("ControlScheme", string.Empty);
			PlayerPrefs.SetInt("TiltSensitivity", 3);
			PlayerPrefs.SetFloat("TiltAngle", 0.5f);
			
			// sound
			//
			PlayerPrefs.SetFloat("Sfx", 0.75f);
			PlayerPrefs.SetFloat("Music", 0.5f);
			
			// stats
			//
			PlayerPrefs.SetInt("Coins", 0);
			PlayerPrefs.SetInt("CoinsSpent", 0);
			
			// slots
			//
			PlayerPrefs.SetInt("Slots", 0);
			PlayerPrefs.SetString("Slot_1", string.Empty);
			PlayerPrefs.SetString("Slot_2", string.Empty);
			PlayerPrefs.SetString("Slot_3", string.Empty);
		}
		
		// if no player was saved then we should default to the first player
		//
		string player = PlayerPrefs.GetString("Player");
		if(string.IsNullOrEmpty(player) || player.Length==0 || player=="Default")
			PlayerPrefs.SetString("Player", "Runningback");
			
		// if rating prompt has not been answered then set a default
		//
		string date = PlayerPrefs.GetString("DateSinceRatingPrompt");
		if(string.IsNullOrEmpty(date) || date.Length==0)
			PlayerPrefs.SetString("DateSinceRatingPrompt", System.DateTime.Now.AddDays(-1).ToString());
			
		// initianlize
		//
		SingleTouch.Instance();
		Sound.Instance();
		Achievements.Instance();
		Advertisements.Instance();
		Levels.Instance();
		AndroidHardwareButtons.Instance();
		Contest.Instance();
		PushNotifications.Instance();
		GoogleAnalytics.Instance();
		Jumptap.Instance();
		ElreBex.Instance();
	}
	
	private static Startup instance;
	
	public static void Init(){
		if(instance==null){
			instance = new GameObject("Startup").AddComponent<Startup>();
			DontDestroyOnLoad(instance);
		}
	}
}
