/*
 * Lazily created, scene-persistent singleton that shows popup prefabs from Resources and removes
 * them, pausing game time while one is open and resuming it only when Close finds and destroys
 * one.
 */
using UnityEngine;

[System.Serializable]
public class Popups : MonoBehaviour
{
	private static Popups instance;
	public virtual GameObject Open(string path)
	{
		Time.timeScale = 0;
		GameObject popup = (GameObject)GameObject.Instantiate(Resources.Load(path, typeof(GameObject)));
		SingleTouch.Instance().Reset ();
		return popup;
	}
	
	public virtual void Close(string value)
	{
		GameObject popup = null;
		// An empty name closes whichever object carries the "Popup" tag.
		if (value.Length != 0)
			popup = GameObject.Find(value);
		else
			popup = GameObject.FindWithTag("Popup");

		if (popup == null)
			return;
		
		// Destroy takes effect only at the end of the frame, so untagging first stops a later tag
		// lookup in the same frame from finding this popup again.
		popup.tag = "Untagged";
		Destroy(popup);
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		
		Time.timeScale = 1;
	}
	
	public virtual void CloseCurrentAndOpenNew(string path)
	{
		Close(string.Empty);
		Open(path);
	}
	
	public static Popups Instance()
	{
		if (instance == null)
		{
			instance = new GameObject("Popups").AddComponent(typeof(Popups)) as Popups;
			DontDestroyOnLoad(instance);
		}
		
		return instance;
	}
}
