/*
 * Runs a pick-one-of-three bonus game in a popup that slides in and out. Awake pauses time, trims
 * a parenthesised suffix from the object name and reads the remaining attempts from the Player's
 * bonusGames. It then calls Reset, which closes at once when no attempts are left and otherwise
 * shows three clickable helmets. OnClickHelmet draws a weighted random prize, reveals it at the
 * chosen helmet, adds it to the stored Coins and shows the tap prompt. Closing zeroes the Player's
 * bonusGames before notifying the scene.
 */
using System;
using UnityEngine;

[Serializable]
public class PopupBonusGame : MonoBehaviour
{
	private GameObject content;

	private string selected = string.Empty;

	private bool entered;

	private bool exited;

	private float currentTime = -1f;

	private float deltaTime;

	private int attempts;

	public virtual void Awake()
	{
		Startup.Init();
		Time.timeScale = 0f;
		// Keeps the text before the first '(', so "PopupBonusGame(Clone)" becomes
		// "PopupBonusGame".
		gameObject.name = gameObject.name.Split(new char[] { "("[0] })[0];
		content = transform.Find("Content").gameObject;
		int y = 1364;
		Vector3 startPosition = content.transform.localPosition;
		startPosition.y = y;
		content.transform.localPosition = startPosition;
		// Requires an object tagged Player that carries a Player component.
		attempts = (GameObject.FindWithTag("Player").GetComponent(typeof(Player)) as Player).bonusGames;
		Reset();
	}

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
		DeltaTime();
		AnimateEnter();
		AnimateExit();
	}

	public virtual void AnimateEnter()
	{
		if (entered)
		{
			return;
		}
		if (selected.Length != 0)
		{
			return;
		}
		float y = 0f;
		// Speed grows with the remaining distance, 15 per unit, clamped to 100..2500 units per
		// second.
		float speed = Mathf.Abs(content.transform.localPosition.y - y);
		speed *= 15f;
		if (!(speed <= 2500f))
		{
			speed = 2500f;
		}
		if (!(speed >= 100f))
		{
			speed = 100f;
		}
		float newY = content.transform.localPosition.y - speed * deltaTime;
		if (!(newY > y))
		{
			newY = y;
			entered = true;
		}
		Vector3 position = content.transform.localPosition;
		position.y = newY;
		content.transform.localPosition = position;
	}

	public virtual void AnimateExit()
	{
		if (exited)
		{
			return;
		}
		if (selected.Length == 0)
		{
			return;
		}
		float y = 1364f;
		// Speed grows with the distance travelled from 0, so the exit starts slowly and speeds up.
		float speed = Mathf.Abs(y) - Mathf.Abs(content.transform.localPosition.y - y);
		speed *= 15f;
		if (!(speed <= 2500f))
		{
			speed = 2500f;
		}
		if (!(speed >= 100f))
		{
			speed = 100f;
		}
		float newY = content.transform.localPosition.y + speed * deltaTime;
		if (!(newY < y))
		{
			newY = y;
			exited = true;
		}
		Vector3 position = content.transform.localPosition;
		position.y = newY;
		content.transform.localPosition = position;
		if (exited)
		{
			OnExit();
		}
	}

	public virtual void OnClick(string target)
	{
		selected = target;
		Component[] componentsInChildren = content.GetComponentsInChildren(typeof(Collider));
		int i = 0;
		while (i < componentsInChildren.Length)
		{
			(componentsInChildren[i] as Collider).enabled = false;
			i++;
		}
		Sound.Instance().sfxClickButton.Play();
	}

	public virtual void OnExit()
	{
		GameObject scene = GameObject.FindWithTag("Scene");
		if (!scene)
		{
			return;
		}
		// Zeroing bonusGames discards any unused attempts. The message sent is the same one the
		// achievement popup sends.
		if (selected == "BtnClose")
		{
			(GameObject.FindWithTag("Player").GetComponent(typeof(Player)) as Player).bonusGames = 0;
			scene.SendMessage("OnPopupAchievementEarnedClosed", SendMessageOptions.DontRequireReceiver);
		}
	}

	public virtual void OnClickHelmet(string value)
	{
		int num = 0;
		int[] prizes = new int[4]
		{
			50,
			100,
			250,
			500
		};
		int[] weights = new int[4]
		{
			7,
			5,
			3,
			1
		};
		// Each prize is pushed once per weight, giving a 16-entry pool. So 50 has a 7/16 chance,
		// 100 has 5/16, 250 has 3/16 and 500 has 1/16.
		UnityScript.Lang.Array weightedValues = new UnityScript.Lang.Array();
		for (num = 0; num < prizes.Length; num++)
		{
			int weight = weights[num];
			for (int i = 0; i < weight; i++)
			{
				weightedValues.Push(prizes[num]);
			}
		}
		prizes = (int[])weightedValues.ToBuiltin(typeof(int));
		// The integer Random.Range excludes its upper bound, so the index runs from 0 to 15.
		int prize = prizes[UnityEngine.Random.Range(0, prizes.Length)];
		// All three helmets are locked, so each attempt allows just one pick.
		for (num = 1; num <= 3; num++)
		{
			content.transform.Find("Helmet" + num).collider.enabled = false;
		}
		GameObject helmet = content.transform.Find("Helmet" + value).gameObject;
		helmet.renderer.enabled = false;
		TextMesh textMesh = content.transform.Find("TxtValue").GetComponent(typeof(TextMesh)) as TextMesh;
		// Places the prize text where the hidden helmet was, keeping the text's own depth.
		textMesh.transform.localPosition = new Vector3(helmet.transform.localPosition.x, helmet.transform.localPosition.y, textMesh.transform.localPosition.z);
		textMesh.text = "+ " + prize;
		attempts--;
		RenderAttempts();
		// Reset had turned the background collider and tap prompt off; both come back on only
		// after a pick.
		content.transform.Find("Background").collider.enabled = true;
		content.transform.Find("TapToContinue").renderer.enabled = true;
		int coins = PlayerPrefs.GetInt("Coins");
		coins += prize;
		// Coins are capped, e.g. 99999950 plus a 100 prize stores 99999999.
		if (coins > 99999999)
		{
			coins = 99999999;
		}
		PlayerPrefs.SetInt("Coins", coins);
		GameObject giftcardSfx = GameObject.Find("giftcard_sfx");
		// The sound is skipped when no object of that name exists.
		if (giftcardSfx)
		{
			giftcardSfx.audio.Play();
		}
	}

	private void Reset()
	{
		// With no attempts left, close is selected straight away. The panel still sits at y 1364,
		// so the first exit step already reaches the top and OnExit runs without the popup ever
		// showing.
		if (attempts == 0)
		{
			OnClick("BtnClose");
			return;
		}
		// Helmets are found by the names Helmet1 to Helmet3.
		for (int i = 1; i <= 3; i++)
		{
			GameObject helmet = content.transform.Find("Helmet" + i).gameObject;
			helmet.collider.enabled = true;
			helmet.renderer.enabled = true;
		}
		content.transform.Find("Background").collider.enabled = false;
		content.transform.Find("TapToContinue").renderer.enabled = false;
		RenderAttempts();
	}

	private void RenderAttempts()
	{
		(content.transform.Find("TxtAttempts").GetComponent(typeof(TextMesh)) as TextMesh).text = attempts.ToString();
	}

	public virtual void DeltaTime()
	{
		// The first call yields 0, and the result is real time capped at maximumDeltaTime, because
		// game time is paused.
		if (!(currentTime >= 0f))
		{
			currentTime = Time.realtimeSinceStartup;
		}
		deltaTime = Time.realtimeSinceStartup - currentTime;
		currentTime = Time.realtimeSinceStartup;
		if (!(deltaTime <= Time.maximumDeltaTime))
		{
			deltaTime = Time.maximumDeltaTime;
		}
	}

	public virtual void Main()
	{
	}
}
