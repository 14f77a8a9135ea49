/*
 * Game-over popup that pauses play, slides its panel down from above and shows the distance and
 * coins from the finished run. It routes button taps to scene changes, social sharing, web pages,
 * a contest and a promotion. Awake lays out the panel and Start reads the results. Update only
 * runs the entry slide, and a button tap loads the next scene at once through OnExit.
 */
using UnityEngine;

[System.Serializable]
public class PopupGameOver : MonoBehaviour
{
	private GameObject content;
	private string selected = string.Empty;
	private bool entered;
	private bool exited;
	private float currentTime = -1F;
	private float deltaTime;
	
	/// <summary>
	/// Yards of the finished run, kept for social sharing.
	/// </summary>
	private int score;
	
	public virtual void Awake()
	{
		Startup.Init();
		Time.timeScale = 0;
		gameObject.name = gameObject.name.Split("("[0])[0];
		
		content = transform.Find("Content").gameObject;
		// 1364 units up, so the panel starts out of view and AnimateEnter brings it down to 0.
		var top = 1000 + 364;
		content.transform.localPosition = new Vector3(content.transform.localPosition.x, top, content.transform.localPosition.z);
		
		var cutOff = SingleTouch.Instance().GetCroppedPixels2();
		// Raises the home button by the cropped-pixel offset from SingleTouch.
		transform.Find("BtnHome").position = new Vector3(transform.Find("BtnHome").position.x, transform.Find("BtnHome").position.y + cutOff, transform.Find("BtnHome").position.z);
		
		if (!Contest.Instance().Live())
		{
			var disclaimer = content.transform.Find("Disclaimer").gameObject;
			// The inner Disclaimer is moved out before its parent is deactivated, so it stays
			// visible while the rest is hidden.
			disclaimer.transform.Find("Disclaimer").parent = disclaimer.transform.parent;
			disclaimer.SetActiveRecursively(false);
		}
		
		var ratio = (float) Screen.width / (float) Screen.height; // actual ratio
		var limit = 0.6666667F;
		
		// On screens wider than 2:3 the panel is shrunk uniformly. At 768 by 1024 the ratio is
		// 0.75, so a scale of 1 becomes about 0.889 on both x and y.
		if (ratio > limit)
		{
			var x = content.transform.localScale.x * (limit / ratio);
			content.transform.localScale = new Vector3(x, content.transform.localScale.y, content.transform.localScale.z);
		
			var y = content.transform.localScale.x;
			content.transform.localScale = new Vector3(content.transform.localScale.x, y, content.transform.localScale.z);
		}
		
		StartCoroutine(TellefenPromotion.Instance().OnGameOver());
		
		// For one named contest the run is entered automatically, as if BtnEnter were tapped.
		if (Contest.Instance().currentContest == "blackfriday") OnClickContest("BtnEnter");
	}
	
	public virtual void Start()
	{
		// Yards are truncated to an int and stored for sharing, then shown with a yds suffix.
		score = (int)((Scroller)UnityEngine.GameObject.Find("Scroller").GetComponent(typeof(Scroller))).GetYards();
		((TextMesh)content.transform.Find("TxtYards").gameObject.GetComponent(typeof(TextMesh))).text = Math2.GetIntFormatted(score) + "  yds";
		int coins = ((Gameplay)UnityEngine.GameObject.FindWithTag("Scene").GetComponent(typeof(Gameplay))).GetPlayer().GetMoney();
		((TextMesh)content.transform.Find("TxtCoins").gameObject.GetComponent(typeof(TextMesh))).text = Math2.GetIntFormatted(coins);
	}

	public virtual void Update()
	{
		DeltaTime();
		AnimateEnter();
	}
	
	public virtual void AnimateEnter()
	{
		if (entered) return;
		if (selected.Length != 0) return;
		
		var end = 0F;
		
		var speed = Mathf.Abs(content.transform.localPosition.y - end);
		speed *= 15F;
		if (!(speed <= 2500F)) speed = 2500F;
		if (!(speed >= 100F)) speed = 100F;
		var value = content.transform.localPosition.y - (speed * deltaTime);
		if (!(value > end))
		{
			value = end;
			entered = true;
		}
		
		content.transform.localPosition = new Vector3(content.transform.localPosition.x, value, content.transform.localPosition.z);
	}
	
	public virtual void AnimateExit()
	{
		if (exited) return;
		if (selected.Length == 0) return;
		
		var end = 0F - 1000 - 364;
		
		// Speed rises with the distance from 0 and is clamped to 100..2500, while the panel moves
		// down to -1364.
		var speed = Mathf.Abs(end) - Mathf.Abs(content.transform.localPosition.y - end);
		speed *= 15F;
		if (!(speed <= 2500F)) speed = 2500F;
		if (!(speed >= 100F)) speed = 100F;
		var value = content.transform.localPosition.y - (speed * deltaTime);
		if (!(value > end))
		{
			value = end;
			exited = true;
		}
		
		content.transform.localPosition = new Vector3(content.transform.localPosition.x, value, content.transform.localPosition.z);
		
		if (exited) OnExit();
	}
	
	public virtual void OnClick(string target)
	{
		// Close is treated as replay.
		if (target == "BtnClose") target = "BtnReplay";

		selected = target;
    // Every content collider is disabled so no second tap can fire.
    var colliders = content.GetComponentsInChildren(typeof(Collider));
    for (var i = 0; i < colliders.Length; i++) (colliders[i] as Collider).enabled = false;
		Sound.Instance().sfxClickButton.Play();

		// OnExit runs at once, so the scene loads without an exit slide.
		OnExit();
	}

	public virtual void OnExit()
	{
		switch(selected)
		{
		case "BtnHome":
			Scenes.Instance().LoadScene("Title");
			break;
			
		case "BtnReplay":
			Scenes.Instance().LoadScene("Gameplay");
			break;

		case "BtnTopScores":
			Scenes.Instance().LoadScene("TopScores");
			break;

		case "BtnBuyPowerup":
			Scenes.Instance().LoadScene("Shop");
			break;
		}
	}
	
	public virtual void OnClickSocialMedia(string target)
	{
		switch(target)
		{
		case "BtnFacebook":
			SocialMedia.FacebookShareScore(score);
			break;

		case "BtnTwitter":
			SocialMedia.TwitterShareScore(score);
			break;
		}
	}
	
	public virtual void OnClickBtnWebLink()
	{
		WebViews.Instance().OpenWebView("http://www.retailer.example");
	}
	
	public virtual void DeltaTime()
	{
		// Awake set timeScale to 0, so real time is measured. The first call yields 0, and later
		// values are capped at maximumDeltaTime.
		if (!(currentTime >= 0F)) currentTime = Time.realtimeSinceStartup;
		deltaTime = Time.realtimeSinceStartup - currentTime;
		currentTime = Time.realtimeSinceStartup;
		if (!(deltaTime <= Time.maximumDeltaTime)) deltaTime = Time.maximumDeltaTime;
	}
	
	public virtual void OnClickContest(string target)
	{
		switch(target)
		{
		case "BtnEnter":
			var gameplay = (Gameplay)UnityEngine.GameObject.FindWithTag("Scene").GetComponent(typeof(Gameplay));
			var scroller = (Scroller)UnityEngine.GameObject.Find("Scroller").GetComponent(typeof(Scroller));
			// Enters only when chancesToWin is nonzero, passing it along with the run's yards.
			if (gameplay.chancesToWin != 0) Contest.Instance().Enter(gameplay.chancesToWin, (int)scroller.GetYards());
			break;

		case "BtnTermsAndConditions":
			// Terms opens a bundled local page, and Learn More opens an external web view.
			WebViews.Instance().OpenLocalWebView("WebViews/contest/terms.htm");
		break;
		case "BtnLearnMore":
			WebViews.Instance().OpenWebView("http://www.retailer.example/BlackFridayOnUs");
			break;
		}
	}
	
	public virtual void OnClickTellefenPromotion(string target)
	{
		switch(target)
		{
		case "BtnEnter":
			// Each promotion button forwards to the promotion object returned by Instance().
			TellefenPromotion.Instance().Enter();
			break;

		case "BtnTermsAndConditions":
			TellefenPromotion.Instance().TermsAndConditions();
			break;

		case "BtnTellefenScoreboard":
			TellefenPromotion.Instance().TellefenScoreboard();
			break;
		}
	}
	

}
