// Stand-in of the ad service: reports itself loaded at once and offers one blank jumbotron ad.
using UnityEngine;

public class Advertisements : MonoBehaviour
{
	public bool loaded;
	public Texture2D[] jumbotron = new Texture2D[0];
	
	private static Advertisements instance;
	
	public void Awake()
	{
		jumbotron = new Texture2D[] { new Texture2D(256, 128, TextureFormat.RGB24, false) };
		loaded = true;
	}
	
	public int GetLoadingWebAdvertisementIndex()
	{
		return 1;
	}
	
	public static Advertisements Instance()
	{
		if (instance == null)
		{
			instance = new GameObject("Advertisements").AddComponent(typeof(Advertisements)) as Advertisements;
			DontDestroyOnLoad(instance);
		}
		
		return instance;
	}
}
