/*
 * Shows a popup for the first achievement waiting in the queue, sliding it in and out. Awake
 * pauses game time, parks the Content panel above the view at y 1364, and fills its icon and text
 * from the queued achievement. Each Update measures unscaled frame time and slides the panel down
 * to y 0. Once OnClick records a selection, the panel slides back up. Reaching the top calls
 * OnExit, which notifies the object tagged Scene only when the close button was chosen.
 */
using System;
using UnityEngine;

[Serializable]
public class PopupAchievementEarned : MonoBehaviour
{
	private GameObject content;

	private string selected = string.Empty;

	private bool entered;

	private bool exited;

	private float currentTime = -1f;

	private float deltaTime;

	private Achievement achievement;

	public virtual void Awake()
	{
		Startup.Init();
		Time.timeScale = 0f;
		content = transform.Find("Content").gameObject;
		Vector3 startPosition = content.transform.localPosition;
		// Start above the visible area so AnimateEnter has the full 1364 units to slide down.
		startPosition.y = 1364f;
		content.transform.localPosition = startPosition;
		float croppedPixels = SingleTouch.Instance().GetCroppedPixels2();
		// With an empty queue, achievement stays null, the labels keep their scene text and
		// OnClickSocialMedia does nothing.
		if (Achievements.Instance().GetAmountInQueue() != 0)
		{
			achievement = Achievements.Instance().GetFirstInQueue();
			GameObject icon = content.transform.Find("Icon").gameObject;
			icon.renderer.material.mainTexture = (Resources.Load("Trophies/" + achievement.image, typeof(Texture2D)) as Texture2D);
			Vector2 textureOffset = icon.renderer.material.mainTextureOffset;
			// Shifts the icon texture horizontally by half its width.
			textureOffset.x = 0.5f;
			icon.renderer.material.mainTextureOffset = textureOffset;
			(content.transform.Find("Label1").gameObject.GetComponent(typeof(TextMesh)) as TextMesh).text = achievement.label1 + " " + achievement.label2 + "\n+ " + achievement.reward + " coins!";
			(content.transform.Find("Description").gameObject.GetComponent(typeof(TextMesh)) as TextMesh).text = achievement.description;
		}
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
		// Once a button is selected, the enter slide stops and the exit slide takes over.
		if (selected.Length != 0)
		{
			return;
		}
		float y = 0f;
		// Speed is 15 times the remaining distance, clamped to 100..2500 units per second. At y
		// 1364 the raw 20460 clamps to 2500, and at y 50 it is 750. Below about 6.7 units it
		// floors at 100, so the slide still finishes.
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
		// Snap to 0 on overshoot so the panel never ends below its resting place.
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
		// Uses the distance already travelled from 0, so the exit starts at the 100 floor and
		// accelerates. At y 100, for example, 1364 - 1264 = 100, giving 1500 units per second.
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
		// OnExit fires only once, on the frame the top is reached, because exited short-circuits
		// every later call.
		if (exited)
		{
			OnExit();
		}
	}

	public virtual void OnClick(string target)
	{
		selected = target;
		// Turning off every collider under Content blocks further clicks during the exit slide.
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
		// Any other selection just slides the popup away without notifying the scene.
		if (selected == "BtnClose")
		{
			scene.SendMessage("OnPopupAchievementEarnedClosed", SendMessageOptions.DontRequireReceiver);
		}
	}

	public virtual void OnClickSocialMedia(string target)
	{
		if (achievement == null)
		{
			return;
		}
		if (target == "BtnFacebook")
		{
			SocialMedia.FacebookShareAchievement(achievement);
		}
		else if (target == "BtnTwitter")
		{
			SocialMedia.TwitterShareAchievement(achievement);
		}
	}

	public virtual void DeltaTime()
	{
		// currentTime starts at -1, so the first call seeds it and yields a delta of 0. Real time
		// is used because timeScale is 0 while the popup is open, and large stalls are capped at
		// maximumDeltaTime.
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
