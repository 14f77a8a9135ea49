/*
 * In landscape, turns the letterbox 90 degrees about z and sets its camera's orthographic size.
 * The camera is parented elsewhere during the turn. Setting a parent keeps the world transform, so
 * the camera does not turn with it.
 */
using System;
using UnityEngine;
using Boo.Lang;
[Serializable]
public class Letterbox : MonoBehaviour
{
	public Letterbox()
	{
	}

	public virtual void Awake()
    {
		Camera letterboxCam = (Camera)(gameObject.transform.Find("Camera")).gameObject.GetComponent(typeof(Camera));

		if(Screen.width > Screen.height)
		{
			PlayerCamera cam = (PlayerCamera)( Camera.main.GetComponentInChildren(typeof(PlayerCamera)) );
			if(cam.GetLandscapeOrientation() == "landscape")
			{
				letterboxCam.transform.parent = gameObject.transform.parent;

				var z = gameObject.transform.localEulerAngles.z + 90;

				var vec = gameObject.transform.localEulerAngles;
		        vec.z = z;
		        gameObject.transform.localEulerAngles = vec;

		        letterboxCam.transform.parent = gameObject.transform;

		        letterboxCam.orthographicSize = 384;
			}
		}
    }

	public virtual void Main()
	{
	}
}
