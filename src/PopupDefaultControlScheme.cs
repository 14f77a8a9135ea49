/*
 * Lets the player pick a control scheme in a sliding popup, then moves on to level selection or
 * straight into gameplay. Clicking a scheme button stores its lowercased name under ControlScheme
 * in PlayerPrefs, highlights that button and locks further clicks. With more than one level, the
 * popup slides out and OnExit swaps it for the level-select popup. Otherwise the exit slide never
 * runs, and OnClick calls OnExit at once to load Gameplay.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class PopupDefaultControlScheme : MonoBehaviour
{
	private GameObject content;

	private string selected = string.Empty;

	private bool entered;

	private bool exited;

	private float currentTime = -1f;

	private float deltaTime;

	private string controlScheme;

	public virtual void Awake()
	{
		Startup.Init();
		Time.timeScale = 0f;
		gameObject.name = gameObject.name.Split(new char[] { "("[0] })[0];
		content = transform.Find("Content").gameObject;
		float croppedPixels;
		int y = 1364;
		Vector3 startPosition = content.transform.localPosition;
		startPosition.y = y;
		content.transform.localPosition = startPosition;
		croppedPixels = SingleTouch.Instance().GetCroppedPixels2();
	}

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
		DeltaTime();
		AnimateEnter();
		// The exit slide runs only with several levels, because with one level or none OnClick
		// leaves immediately.
		if (!(Levels.Instance().levels.Length <= 1))
		{
			AnimateExit();
		}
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
		// Speed is 15 times the remaining distance, clamped to 100..2500 units per second, so the
		// panel slows as it lands.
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
		// Speed grows with the distance travelled from 0, starting at the 100 floor.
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
		// A close click is ignored, so the popup stays open until another button is clicked.
		if (target == "BtnClose")
		{
			return;
		}
		selected = target;
		Component[] componentsInChildren = content.GetComponentsInChildren(typeof(Collider));
		int i = 0;
		while (i < componentsInChildren.Length)
		{
			(componentsInChildren[i] as Collider).enabled = false;
			i++;
		}
		Sound.Instance().sfxClickButton.Play();
		// With several levels, leaving waits for the exit slide to reach the top.
		if (Levels.Instance().levels.Length > 1)
		{
			return;
		}
		OnExit();
	}

	public virtual void OnExit()
	{
		if (Levels.Instance().levels.Length > 1)
		{
			Popups.Instance().CloseCurrentAndOpenNew("Popups/PopupSelectLevel");
		}
		else
		{
			Scenes.Instance().LoadScene("Gameplay");
		}
	}

	public virtual void OnClickControlScheme(string value)
	{
		// The value is lowercased to match RenderControlScheme's lowercased comparison of child
		// names.
		SetControlScheme(value.ToLower());
		RenderControlScheme();
		OnClick(value);
	}

	public virtual void SetControlScheme(string value)
	{
		controlScheme = value;
		PlayerPrefs.SetString("ControlScheme", controlScheme);
	}

	private void RenderControlScheme()
	{
		GameObject controlSchemes = GameObject.Find("ControlSchemes");
		System.Collections.IEnumerator enumerator = controlSchemes.transform.GetEnumerator();
		while (enumerator.MoveNext())
		{
			Transform child = enumerator.Current as Transform;
			// Children without a collider are skipped, so only buttons are recoloured.
			if (!(child.gameObject.collider))
			{
				continue;
			}
			// The chosen scheme is tinted red and made unclickable, while the others return to
			// white and clickable.
			if (child.gameObject.name.ToLower() == controlScheme)
			{
				child.gameObject.renderer.material.color = new Color(0.902f, 0.098f, 0.224f);
				child.collider.enabled = false;
			}
			else
			{
				child.gameObject.renderer.material.color = new Color(1f, 1f, 1f);
				child.collider.enabled = true;
			}
		}
	}

	public virtual void DeltaTime()
	{
		// Uses real time because timeScale is 0, seeds on the first call and caps the delta at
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
