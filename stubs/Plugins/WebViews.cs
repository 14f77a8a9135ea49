// Stand-in of the in-app web view plug-in: prints the address instead of opening a page.
using UnityEngine;

public class WebViews : MonoBehaviour
{
	private static WebViews instance;
	
	public void OpenWebView(string url)
	{
		Debug.Log("web view: " + url);
	}
	
	public void OpenLocalWebView(string path)
	{
		Debug.Log("web view: local " + path);
	}
	
	public static WebViews Instance()
	{
		if (instance == null)
		{
			instance = new GameObject("WebViews").AddComponent(typeof(WebViews)) as WebViews;
			DontDestroyOnLoad(instance);
		}
		
		return instance;
	}
}
