/*
 * Singleton that switches scenes with game time paused. Both load methods set the loading flag,
 * freeze time and record the target. LoadScene loads the target at once, while PreloadScene first
 * shows the "Loading" scene and leaves the target to a later OnLoadSceneComplete call.
 * OnLevelWasLoaded then clears the flag and resumes time.
 */
using UnityEngine;

[System.Serializable]
public class Scenes : MonoBehaviour
{
	private string nextScene = string.Empty;
	private string currentScene = string.Empty;
	private bool loading = false;
	private static Scenes instance;
	
	public virtual void LoadScene(string scene)
	{
		// Requests made while a load is pending are dropped, not queued.
		if (loading)
			return;
		
		OnLoadStarted(scene);
		
		OnLoadSceneComplete();
	}
	
	public virtual void PreloadScene(string scene)
	{
		if (loading)
			return;
		
		OnLoadStarted(scene);
		
		Application.LoadLevel("Loading");
	}

	public virtual void OnLoadSceneComplete()
	{		
		currentScene = nextScene;
		Application.LoadLevel(currentScene);
	}
	
	public virtual void OnLevelWasLoaded(int level) 
	{
		// Only loads started here resume time, so other scene loads leave timeScale alone; the
		// intermediate "Loading" scene waits for the target.
		if (!loading || Application.loadedLevelName == "Loading")
			return;
		
		loading = false;
		
		Time.timeScale = 1;
		System.GC.Collect();
	}
	
	private void OnLoadStarted(string scene)
	{
		loading = true;
		Time.timeScale = 0;
		nextScene = scene;
	}
	
	public static Scenes Instance()
	{
		if (instance == null)
		{
			instance = new GameObject("Scenes").AddComponent(typeof(Scenes)) as Scenes;
			DontDestroyOnLoad(instance);
		}
		
		return instance;
	}
}
