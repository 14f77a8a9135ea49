/*
 * Popup announcing new characters that pauses play, slides its panel down into view and, after a
 * choice, slides it back up and closes. Any tap records the choice in selected, which stops
 * AnimateEnter and starts AnimateExit on the next Update. When the exit finishes, OnExit may open
 * the shop through the Title scene, and then it closes the popup.
 */
using UnityEngine;

[System.Serializable]
public class PopupNewCharacters : MonoBehaviour
{
	private GameObject content;
	private string selected = string.Empty;
	private bool entered;
	private bool exited;
	private float currentTime = -1F;
	private float deltaTime;
	
	public virtual void Awake()
	{
		Startup.Init();
		Time.timeScale = 0;
		gameObject.name = gameObject.name.Split("("[0])[0];
		
		content = transform.Find("Content").gameObject;
		// Starts 1364 units up, the same height AnimateExit returns to.
		var top = 1000 + 364;
		content.transform.localPosition = new Vector3(content.transform.localPosition.x, top, content.transform.localPosition.z);
		
		var cutOff = SingleTouch.Instance().GetCroppedPixels2();
	}
	
	public virtual void Start()
	{
		
	}

	public virtual void Update()
	{
		DeltaTime();
		AnimateEnter();
		// Both run every frame, but their selected guards let only one of them move the panel at a
		// time.
		AnimateExit();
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
		
		var end = 0F + 1000 + 364;
		
		// For y between 0 and 1364 this equals y, so a tap during the entry starts the exit from
		// wherever the panel is. For example, at y 50 it leaves at 750 units per second and speeds
		// up.
		var speed = Mathf.Abs(end) - Mathf.Abs(content.transform.localPosition.y - end);
		speed *= 15F;
		if (!(speed <= 2500F)) speed = 2500F;
		if (!(speed >= 100F)) speed = 100F;
		var value = content.transform.localPosition.y + (speed * deltaTime);
		if (!(value < end))
		{
			value = end;
			exited = true;
		}
		
		content.transform.localPosition = new Vector3(content.transform.localPosition.x, value, content.transform.localPosition.z);
		
		if (exited) OnExit();
	}

	public virtual void OnClick(string target)
	{
		selected = target;
    var colliders = content.GetComponentsInChildren(typeof(Collider));
    for (var i = 0; i < colliders.Length; i++) (colliders[i] as Collider).enabled = false;
		Sound.Instance().sfxClickButton.Play();
	}
	
	public virtual void OnExit()
	{
		switch(selected)
		{
		case "BtnPickNow":
			((Title)UnityEngine.GameObject.FindWithTag("Scene").GetComponent(typeof(Title))).OnClick("BtnShop");
		break;
		
		
		case "BtnPickLater":
		break;
		}
		
		Popups.Instance().Close("");
	}
	
	public virtual void DeltaTime()
	{
		if (!(currentTime >= 0F)) currentTime = Time.realtimeSinceStartup;
		deltaTime = Time.realtimeSinceStartup - currentTime;
		currentTime = Time.realtimeSinceStartup;
		if (!(deltaTime <= Time.maximumDeltaTime)) deltaTime = Time.maximumDeltaTime;
	}

}
