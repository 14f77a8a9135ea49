// Stand-in of the mobile ad network plug-in: only made at startup, does nothing.
using UnityEngine;

public class Jumptap : MonoBehaviour
{
	private static Jumptap instance;
	
	public static Jumptap Instance()
	{
		if (instance == null)
		{
			instance = new GameObject("Jumptap").AddComponent(typeof(Jumptap)) as Jumptap;
			DontDestroyOnLoad(instance);
		}
		
		return instance;
	}
}
