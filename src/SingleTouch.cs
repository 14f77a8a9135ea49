/*
 * Turns one touch or held left mouse button into OnTouchDown, OnTouchOut and OnTouchUp messages
 * for the object hit by a raycast. Update reads the pointer each frame and raycasts through the
 * cameras that Reset collects, keeping the pressed object in target until release. Reset also fits
 * orthographic cameras to portrait screens and stores the size that the cropping getters use.
 */
using UnityEngine;
using System.Collections.Generic;

public class SingleTouch : MonoBehaviour
{
	/// <summary>
	/// Reset fills this with every camera and, when there are two or more, orders them deepest
	/// first so the frontmost camera is tried first.
	/// </summary>
	private Camera[] cameras = new Camera[0];
	private string input = string.Empty;
	
	private bool touching;

	private Vector3 position;
	private GameObject target;

	private float percent = 1;
	private float size = 576;
	
	private bool inputEnabled = true;
	
	/// <summary>
	/// Set only when all contact has ended; a press that is not already touching may raycast only
	/// while it is set, so after a multi-touch, or after disabled input drops a target, nothing new
	/// is pressed until the pointer is lifted.
	/// </summary>
	private bool ready = true;
	
	private static SingleTouch instance;
	
	public void Awake(){
		Reset();
	}
	
	public void Start(){
	}
	
	public void Update(){
		if(Input.touchCount != 0)
			input = "touch";
		else if(Input.GetMouseButton(0))
			input = "mouse";
		// A second finger ends the press like a release, but the target gets OnTouchOut rather
		// than OnTouchUp and ready stays false.
		if(Input.touchCount == 0 && !Input.GetMouseButton(0) || Input.touchCount > 1){
			if(target){
				if(Input.touchCount > 1)
					target.SendMessage("OnTouchOut", SendMessageOptions.DontRequireReceiver);
				else
					target.SendMessage("OnTouchUp", SendMessageOptions.DontRequireReceiver);
				target = null;
			}
			touching = false;
			if(Input.touchCount == 0 && !Input.GetMouseButton(0))
				ready = true;
		}else{
			
			if(input=="touch")
				position = Input.GetTouch(0).position;
			else if(input=="mouse")
				position = Input.mousePosition;
			
			if(!inputEnabled){
				if(target){
					target.SendMessage("OnTouchOut", SendMessageOptions.DontRequireReceiver);
					target = null;
					touching = false;
					ready = false;
				}
				return;
			}
			
			if(!touching && !ready)
				return;
			ready = false;
			
			for(int i=0; i<cameras.Length; i++){
				Camera camera = cameras[i];
				if(camera){
					Ray ray = camera.ScreenPointToRay(position);
					RaycastHit hit;
					if(Physics.Raycast(ray, out hit)){
						// Sliding onto another object only sends OnTouchOut to the old target;
						// OnTouchDown is sent only while touching is still false, on the first
						// raycast of a press.
						if(target!=hit.transform.gameObject && target){
							target.SendMessage("OnTouchOut", SendMessageOptions.DontRequireReceiver);
							target = null;
						}
						if(!touching){
							target = hit.transform.gameObject;
							target.SendMessage("OnTouchDown", SendMessageOptions.DontRequireReceiver);
						}
						break;
					}else{
						// A miss sends OnTouchOut only once the last camera has also missed.
						if(i==cameras.Length-1 && target){
							target.SendMessage("OnTouchOut", SendMessageOptions.DontRequireReceiver);
							target = null;
						}
					}
				}
			}
			
			touching = true;
		}
	}

	public void OnLevelWasLoaded(int level){
		Reset();
	}

	public void Reset(){
		cameras = Camera.allCameras;
		int i;
		Camera camera = null;
		// scale height
		//
		if(Screen.height >= Screen.width){
			// Example: a 640x1136 screen gives percent 1.2 and size 681.6; landscape screens keep
			// the earlier percent and size, which start at 1 and 576.
			percent = 768 / (float)Screen.width;
			size = (float)Screen.height * percent / 2f;
			for(i = 0; i < cameras.Length; i++){
				camera = cameras[i];
				// Cameras under "Loading" keep their own size.
				if(!camera.gameObject.transform.parent || camera.gameObject.transform.parent.gameObject.name!="Loading"){
					if(camera.orthographic)
						camera.orthographicSize = size;
					Rect rect = camera.rect;
					rect.height = 1f;
					camera.rect = rect;
				}
			}
		}
		if(cameras.Length<=1)
			return;
		List<Camera> sorted = new List<Camera>();
		float lastDepth = float.NegativeInfinity;
		// Each pass takes the shallowest camera not yet picked and no shallower than the last one
		// picked, giving ascending depth; cameras of equal depth are each picked in turn.
		while(sorted.Count<cameras.Length){
			// grab the next depth and put it on the list
			//
			Camera next = null;
			for(i = 0; i<cameras.Length; i++){
				camera = cameras[i];
				if(camera && !sorted.Contains(camera))
					if(camera.depth>=lastDepth)
						if(next){
							if(camera.depth<next.depth)
								next = camera;
						}else{
							next = camera;
						}
			}
			if(next)
				lastDepth = next.depth;
			sorted.Add(next);
		}
		sorted.Reverse();
		cameras = sorted.ToArray();
	}
	
	public bool GetTouching(){
		return touching;
	}
	
	public string GetInput(){
		return input;
	}
	
	public Vector3 GetPosition(){
		return position;
	}

	public float GetCameraSize(){
		return size;
	}
	
	public float GetScreenPercent(){
		return percent;
	}
	
	/// <summary>
	/// With the starting size of 576 this is 0; size 681.6 gives -105.6, which GetCroppedPixels2
	/// leaves as is, while GetCroppedPixels3 gives 0.4.
	/// </summary>
	public float GetCroppedPixels(){
		return 576f - size;
	}
	
	public float GetCroppedPixels2(){
		float crop = GetCroppedPixels();
		if(crop<-106) crop = -106;
		return crop;
	}
	
	public float GetCroppedPixels3(){
		float crop = 682f - size;
		if(crop<0) crop = 0;
		return crop;
	}
	
	public void EnableInput(bool value){
		inputEnabled = value;
	}
	
	public static SingleTouch Instance(){
		if(instance==null){
			instance = new GameObject("SingleTouch").AddComponent<SingleTouch>();
			DontDestroyOnLoad(instance);
		}
		return instance;
	}
}
