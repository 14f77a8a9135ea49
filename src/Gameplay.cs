/*
 * Runs one play session. Awake finds the scroller, HUD and jumbotron, reads saved totals, preloads
 * assets and puts the first character prefab in as a child of this object. Each frame,
 * CalculateAchievements compares the scroller's yards with the last value it saw. When that count
 * rises, it fires achievements, the personal-best and sweepstakes jumbotron messages, and the 100
 * and 1000 yard alerts. At game over or quit, SaveStats adds the run's counts to the PlayerPrefs
 * totals and sends analytics.
 */
using UnityEngine;

[System.Serializable]
public class Gameplay : MonoBehaviour {

	public AudioSource sfxAww;
	public AudioSource sfxCheer;
	public AudioSource sfxGameOver;
	public AudioSource sfxGameStart;
	public AudioSource music;

	private Player player;
	private Scroller scroller;
	private HeadsUpDisplay headsUpDisplay;
	/// <summary>
	/// Read once in Awake, so a new best set during this run does not move this threshold.
	/// </summary>
	private int personalBest;
	private int yardsTotal;
	private int yardsInRun;
	private Jumbotron jumbotron;
	public int chancesToWin = 0;

	/// <summary>
	/// Next yard counts that trigger the HUD alert and the cheer; each advances after it fires.
	/// </summary>
	private int yards100Interval;
	private int yards1000Interval;
	private bool savedStats;

	public Gameplay() {
		yards100Interval = 100;
		yards1000Interval = 1000;
	}

	public void Awake() {
		// Runs Contest's Awake by hand when a Contest object exists but its key is still empty.
		if (GameObject.Find("Contest") && Contest.Instance().key.Length == 0) Contest.Instance().Awake();
		Startup.Init();
		scroller = (Scroller)GameObject.Find("Scroller").GetComponent(typeof(Scroller));
		headsUpDisplay = (HeadsUpDisplay)GameObject.Find("HeadsUpDisplay").GetComponent(typeof(HeadsUpDisplay));
		jumbotron = (Jumbotron)GameObject.Find("Jumbotron").GetComponent(typeof(Jumbotron));
		personalBest = PlayerPrefs.GetInt("PersonalBest");
		yardsTotal = PlayerPrefs.GetInt("Yards" + Levels.Instance().selected.GetPrefSuffix());
		StartCoroutine(Contest.Instance().LoadCurrentContest());
		Preloader preloader = (Preloader)GameObject.Find("Preloader").GetComponent(typeof(Preloader));
		preloader.Load();
		GameObject playerObject = GameObject.FindWithTag("Player");
		if (playerObject) {
			// Destroy is deferred to the end of the frame, so the tag is cleared first so that tag
			// lookups this frame do not find the old player.
			playerObject.tag = "Untagged";
			Destroy(playerObject);
		}
		string[] characters = preloader.assets.GetPlayers();
		for (int i = 0; i < characters.Length; i++) {
			string character = characters[i];
			GameObject prefab = preloader.GetPrefabByPath("Player/Characters/" + character);
			// Every character path is fetched, but only index 0 is instantiated as the active
			// player.
			if (i == 0) {
				player = (Player)((GameObject)Instantiate(prefab)).GetComponent(typeof(Player));
				player.transform.parent = transform;
				player.transform.localPosition = new Vector3(0, 0, 0);
			}
		}
		Sound.Instance().RenderVolume("Music");
		Sound.Instance().RenderVolume("Sfx");
	}
		
	public void Update() {
		CalculateAchievements();
	}

	public void OnClick(string target) {
		if (target == "BtnBack") Scenes.Instance().LoadScene("Title");
	}

	public void OnApplicationQuit () {
		SaveStats();
	}

	public Player GetPlayer() {
		return player;
	}

	public float GetLaneSpacing() {
		return 1.8f;
	}

	private void CalculateAchievements() {
		int yards = (int)scroller.GetYards();
		// Nothing runs unless yards grew since the last frame, so each threshold below fires once
		// per crossing.
		if (yards <= yardsInRun) return;
		Achievements.Instance().CheckYardsInOneRun(yards);
		Achievements.Instance().CheckYardsTotal(yardsTotal + yards);
		// True only on the frame the run first passes the stored best, and never when no best is
		// saved yet.
		if (yards > personalBest && yardsInRun <= personalBest && personalBest > 0) jumbotron.DisplaySpecial("personalBest");
		int[] contestIntervals = new int[]{100, 300, 600};
		for (int i = 0; i < contestIntervals.Length; i++) {
			int contestInterval = contestIntervals[i];
			if (yards >= contestInterval && yardsInRun < contestInterval) {
				// More contest chances unlock earlier entries: 3 or more chances score at 100, 300
				// and 600; 2 chances at 300 and 600; 1 chance only at 600.
				if (i == 0 && Contest.Instance().chances >= 3 || (i == 1 && Contest.Instance().chances >= 2) || (i == 2 && Contest.Instance().chances >= 1)) {
					chancesToWin++;
					jumbotron.DisplaySpecial("sweepstakesEntry");
				}
			}
		}
		yardsInRun = yards;
		// Advances one step per frame, e.g. a jump from 90 to 250 shows 100 now and 200 on the
		// next frame.
		if (yards >= yards100Interval)  {
			headsUpDisplay.RenderYardsAlert(yards100Interval);
			yards100Interval += 100;
		}
		if (yards >= yards1000Interval) {
			// The jumbotron message shows only at the first 1000, but the cheer plays at every
			// multiple.
			if (yards1000Interval == 1000) jumbotron.DisplaySpecial("yards1000");
			yards1000Interval += 1000;
			sfxCheer.Play();
		}
	}
	public void SaveStats() {
		// The flag is set before any write, so OnApplicationQuit and repeated OnGameOver calls add
		// this run's totals only once.
		if (savedStats) return;
		if (!GetPlayer()) return;
		savedStats = true;
		int coins = PlayerPrefs.GetInt("Coins");
		coins += GetPlayer().GetMoney();
		// Each running total is capped at 99999999.
		if (coins > 99999999) coins = 99999999;
		PlayerPrefs.SetInt("Coins", coins);
		int yards = PlayerPrefs.GetInt("Yards" + Levels.Instance().selected.GetPrefSuffix());
		yards = (int)(yards + scroller.GetYards());
		if (yards > 99999999) yards = 99999999;
		PlayerPrefs.SetInt("Yards" + Levels.Instance().selected.GetPrefSuffix(), yards);
		// The personal best compares this run's yards alone, not the accumulated total.
		yards = (int)scroller.GetYards();
		int storedBest = PlayerPrefs.GetInt("PersonalBest");
		if (yards > storedBest) PlayerPrefs.SetInt("PersonalBest", yards);
		int enemiesJumpedTotal = PlayerPrefs.GetInt("EnemiesJumpedTotal");
		enemiesJumpedTotal += player.GetEnemiesJumped();
		if (enemiesJumpedTotal > 99999999) enemiesJumpedTotal = 99999999;
		PlayerPrefs.SetInt("EnemiesJumpedTotal", enemiesJumpedTotal);
		int enemiesKilledTotal = PlayerPrefs.GetInt("EnemiesKilledTotal");
		enemiesKilledTotal += player.GetEnemiesKilled();
		if (enemiesKilledTotal > 99999999) enemiesKilledTotal = 99999999;
		PlayerPrefs.SetInt("EnemiesKilledTotal", enemiesKilledTotal);
		int holesJumpedTotal = PlayerPrefs.GetInt("HolesJumpedTotal");
		holesJumpedTotal += player.GetHolesJumped();
		if (holesJumpedTotal > 99999999) holesJumpedTotal = 99999999;
		PlayerPrefs.SetInt("HolesJumpedTotal", holesJumpedTotal);
		GoogleAnalytics.Instance().TrackEnum(GoogleAnalytics.Category.plays, 1);
		GoogleAnalytics.Instance().TrackEnum(GoogleAnalytics.Category.coins, GetPlayer().GetMoney());
		GoogleAnalytics.Instance().TrackEnum(GoogleAnalytics.Category.yards, (int)scroller.GetYards());
	}

	public void OnSelectRecovery(bool useRecovery) {
		Popups.Instance().Close(string.Empty);
		if (useRecovery) headsUpDisplay.UseRecovery();
		else OnGameOver();
	}

	public void OnGameOver () {
		SaveStats();
		Popups.Instance().Close(string.Empty);
		// A bonus game comes first and achievements second; the leaderboard check runs only when
		// neither is pending. OnPopupAchievementEarnedClosed re-enters here until the queue is
		// empty.
		if (player.bonusGames != 0) Popups.Instance().Open("Popups/PopupBonusGame");
		else if (Achievements.Instance().GetAmountInQueue() != 0) Popups.Instance().Open("Popups/PopupAchievementEarned");
		else StartCoroutine(Leaderboards.Instance().CheckIfGlobalScore((int)scroller.GetYards(), "Game"));
	}

	public void OnPopupAchievementEarnedClosed () {
		OnGameOver();
	}
}
