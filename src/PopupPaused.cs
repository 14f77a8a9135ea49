/*
 * Pause menu that freezes time, tells Sound the game is paused and lifts the home button by the
 * cropped-pixel offset. Close resumes sound and asks Popups to close this popup under the name
 * stripped in Awake. Home loads the title scene.
 */
using UnityEngine;

#pragma warning disable 109

[System.Serializable]
public class PopupPaused : MonoBehaviour
{
	private new Camera camera;
	private GameObject content;
	private GameObject tint;
	private GameObject btnHome;
	private bool entered;
	private bool closing;
	private string selected = string.Empty;
	private float bound = 2048;
	
	public virtual void Awake()
	{
		Startup.Init();
		Time.timeScale = 0;
		gameObject.name = gameObject.name.Split("("[0])[0];
		
		foreach (Transform child in transform)
		{
			switch (child.gameObject.name)
			{
			case "Tint":
				tint = child.gameObject;
				break;
				
			case "Camera":
				camera = (Camera)child.gameObject.GetComponent(typeof(Camera));
				break;
				
			case "BtnHome":
				btnHome = child.gameObject;
				break;
			}
		}
		
		var cutOff = SingleTouch.Instance().GetCroppedPixels2();
		// BtnHome must be found among the direct children before this shift.
		btnHome.transform.position = new Vector3(btnHome.transform.position.x, btnHome.transform.position.y + cutOff, btnHome.transform.position.z);
		
		Sound.Instance().OnPause(true);
	}

	public virtual void Start()
	{
		
	}

	public virtual void Update()
	{
	}
	
	public virtual void OnClick(string target)
	{
		if (closing) return;
		// Once close is chosen, further taps are ignored. BtnHome sets neither flag.
		if (selected.Length != 0) return;
		
		Sound.Instance().sfxClickButton.Play();
		
		switch(target)
		{
		case "BtnClose":
			Sound.Instance().OnPause(false);
		
			closing = true;
			selected = target;
			Popups.Instance().Close(gameObject.name);
			break;
			
		case "BtnHome":
			Scenes.Instance().LoadScene("Title");
			break;
		}
	}
	
}
