// Stand-in of the push notification service plug-in: only made at startup, does nothing.
using UnityEngine;

public class PushNotifications : MonoBehaviour
{
	private static PushNotifications instance;
	
	public static PushNotifications Instance()
	{
		if (instance == null)
		{
			instance = new GameObject("PushNotifications").AddComponent(typeof(PushNotifications)) as PushNotifications;
			DontDestroyOnLoad(instance);
		}
		
		return instance;
	}
}
