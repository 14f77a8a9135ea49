// Stand-in of a third-party service plug-in the game starts at launch: only made, does nothing.
using UnityEngine;

public class ElreBex : MonoBehaviour
{
	private static ElreBex instance;
	
	public static ElreBex Instance()
	{
		if (instance == null)
		{
			instance = new GameObject("ElreBex").AddComponent(typeof(ElreBex)) as ElreBex;
			DontDestroyOnLoad(instance);
		}
		
		return instance;
	}
}
