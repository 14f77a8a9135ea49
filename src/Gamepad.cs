/*
 * Collects touch, mouse, keyboard, joystick and accelerometer input each frame into public
 * outputs: tilt, a steering vector of length at most 1; swipe, the pointer movement over the last
 * frame; and the button flags a, p, s1, s2 and s3. Update rebuilds the pointers list from touch or
 * mouse and clears the flags. OnInput then raycasts each new pointer through cam to find the
 * control it captures and routes it to the stick, pad, swipe or button handlers, after which
 * keyboard, joystick and accelerometer add their share. tiltDevice records which source last took
 * over tilt, and that decides what eases back to zero on release.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
[Serializable]
public class Gamepad : MonoBehaviour
{
	/// <summary>
	/// Start always replaces this default from PlayerPrefs, and a press on BtnCycleControls steps
	/// it 1, 2, 3, 4 and back to 1.
	/// </summary>
	private int controls = 3;

	/// <summary>
	/// After OnInput its length is at most 1, because any longer value is rescaled to unit length.
	/// </summary>
	public Vector2 tilt = new Vector2(0, 0);

	public bool a = false;

	public bool p = false;

	public bool s1 = false;

	public bool s2 = false;

	public bool s3 = false;

	/// <summary>
	/// Movement over the pad during the last frame, measured in half-screens per axis (see Swipe).
	/// Update zeroes it on frames where no pointer reached Swipe.
	/// </summary>
	public Vector2 swipe = new Vector2(0, 0);

	private Camera cam;

	/// <summary>
	/// Set once Update sees a frame with no input. Until then all input is discarded, so a touch or
	/// key still held when this component starts has no effect until it is released.
	/// </summary>
	private bool loaded;

	private GameObject touchStick;

	private GameObject touchStickSprite;

	private SphereCollider touchStickCollider;

	private GameObject touchPad;

	private GameObject btnA;

	private GameObject btnPause;

	private GameObject slot1;

	private GameObject slot2;

	private GameObject slot3;

	private string pointerType = string.Empty;

	/// <summary>
	/// Each entry keeps its captured target, position and previousPosition across frames. Touch or
	/// Mouse rebuilds the array every frame.
	/// </summary>
	private PointerData[] pointers = new PointerData[0];

	/// <summary>
	/// Holds "pointer", "keyboard", "joystick" or "accelerometer". OnInput uses it to pick which
	/// value eases back to zero when input stops.
	/// </summary>
	private string tiltDevice = string.Empty;

	/// <summary>
	/// True on frames when a pointer steers through the stick or pad. Keyboard and Joystick leave
	/// tilt alone then, and pointer tilt does not ease back.
	/// </summary>
	private bool tiltPointed;

	/// <summary>
	/// Tilt measured on a pointer's first frame and subtracted afterwards, so steering starts from
	/// zero wherever the finger landed. Scheme 3 sets it to zero instead.
	/// </summary>
	private Vector2 tiltPointerOffset;

	/// <summary>
	/// Added to the raw acceleration before scaling. Start replaces y with the saved TiltAngle
	/// preference.
	/// </summary>
	private Vector2 accelerometerOffset = new Vector2(0, 0.5f);

	private float accelerometerSensitivity;

	/// <summary>
	/// Read by GamepadExtended. It is true only on frames when Swipe ran for some pointer.
	/// </summary>
	public bool swipePointed;

	/// <summary>
	/// Eased keyboard steering, each axis moving toward -1, 0 or 1. It is copied into tilt while
	/// the keyboard drives it.
	/// </summary>
	private Vector2 keyboard = new Vector2(0, 0);

	/// <summary>
	/// Eased value for a digital joystick, handled like the keyboard. Analog sticks write tilt
	/// directly instead.
	/// </summary>
	private Vector2 joystick = new Vector2(0, 0);

	/// <summary>
	/// Either "digital" or "analog", judged by Joystick at a moment when tilt is zero.
	/// </summary>
	private string joystickType = string.Empty;

	/// <summary>
	/// Easing rate per second: t = Time.deltaTime * lerp, so at 60 fps t is 0.5 and a released axis
	/// halves each frame until it drops under 0.05 and snaps to zero. Below 30 fps t reaches 1, and
	/// Mathf.Lerp jumps straight to the target.
	/// </summary>
	private float lerp = 30F;

	private GameObject player;

	/// <summary>
	/// Finds the TouchStick child and the Camera child used for every raycast and screen-to-world
	/// conversion. The pad is this object itself, so the pad and swipe targets are the same
	/// GameObject.
	/// </summary>
	public virtual void  Awake()
	{
		foreach (Transform child in transform)
		{
			string name = child.gameObject.name;
			if (name == "TouchStick")
			{
				touchStick = child.gameObject;
			}
			else
			{
				if (name == "Camera")
				{
					cam = ((Camera)child.gameObject.GetComponent(typeof(Camera)));
				}
			}
		}
		touchPad = gameObject;
		if (touchStick)
		{
			foreach (Transform child in touchStick.transform)
			{
				string name = child.gameObject.name;
				if (name == "Sprite")
				{
					touchStickSprite = child.gameObject;
				}
			}
			touchStickCollider = touchStick.collider as SphereCollider;
		}
	}

	/// <summary>
	/// Runs after every Awake, so GameObject.Find can reach the buttons. The stick, the A button
	/// and the slots have their y raised by GetCroppedPixels2's value; the pause and cycle-controls
	/// buttons have theirs lowered.
	/// </summary>
	public virtual void  Start()
	{
		btnA = GameObject.Find("BtnA");
		btnPause = GameObject.Find("BtnPause");
		Transform slots = this.transform.Find("Slots");
		slot1 = slots.Find("1").gameObject;
		slot2 = slots.Find("2").gameObject;
		slot3 = slots.Find("3").gameObject;
		GameObject btnCycleControls = GameObject.Find("BtnCycleControls");
		float croppedPixels = SingleTouch.Instance().GetCroppedPixels2();
		float value2 = touchStick.transform.position.y + croppedPixels;
		Vector3 position = touchStick.transform.position;
		position.y = value2;
		touchStick.transform.position = position;
		float value3 = btnA.transform.position.y + croppedPixels;
		Vector3 position2 = btnA.transform.position;
		position2.y = value3;
		btnA.transform.position = position2;
		float value4 = btnPause.transform.position.y - croppedPixels;
		Vector3 position3 = btnPause.transform.position;
		position3.y = value4;
		btnPause.transform.position = position3;
		float value5 = btnCycleControls.transform.position.y - croppedPixels;
		Vector3 position4 = btnCycleControls.transform.position;
		position4.y = value5;
		btnCycleControls.transform.position = position4;
		float value6 = slots.position.y + croppedPixels;
		Vector3 position5 = slots.position;
		position5.y = value6;
		slots.position = position5;
		// An inactive object's collider gives no raycast hits, so pointers cannot capture these
		// hidden controls.
		btnCycleControls.SetActiveRecursively(false);
		// Saved names map to schemes: "thumbstick" gives 1, "tilt" 2 and "drag" 3. Any other or
		// missing value gives 1.
		string scheme = PlayerPrefs.GetString("ControlScheme");
		if (scheme == "thumbstick")
		{
			controls = 1;
		}
		else
		{
			if (scheme == "drag")
			{
				controls = 3;
			}
			else
			{
				if (scheme == "tilt")
				{
					controls = 2;
				}
				else
				{
					controls = 1;
				}
			}
		}
		// Sensitivity moves 0.5 per step of the saved value around 3. A value of 3 gives 3, 5
		// gives 4, and a missing preference (read as 0) gives 1.5.
		accelerometerSensitivity = 3 + (PlayerPrefs.GetInt("TiltSensitivity") - 3) * 0.5f;
		accelerometerOffset.y = PlayerPrefs.GetFloat("TiltAngle");
		// Must run after controls is set, so the stick's visibility and tiltDevice match the
		// chosen scheme.
		OnControlsChange();
		touchStick.SetActiveRecursively(false);
		btnA.SetActiveRecursively(false);
	}

	/// <summary>
	/// Pointers are rebuilt first and the flags cleared; OnInput then sets them again from this
	/// frame's input. As a result each flag is true only while its control is held.
	/// </summary>
	public virtual void  Update()
	{
		// When there is neither a touch nor a mouse press, the last type stays, so Touch or Mouse
		// can still release the pointers it holds.
		if (Input.touchCount != 0)
		{
			pointerType = "touch";
		}
		else
		{
			if (Input.GetMouseButton(0))
			{
				pointerType = "mouse";
			}
		}
		Touch();
		Mouse();
		tiltPointed = false;
		swipePointed = false;
		a = false;
		p = false;
		s1 = false;
		s2 = false;
		s3 = false;
		OnInput();
		// While time is stopped every output is cleared and the pointers are dropped. Touch adds
		// pointers only on TouchPhase.Began, so a finger held through unpausing is ignored until
		// it lifts.
		if (Time.timeScale == 0)
		{
			tilt = new Vector2(0, 0);
			tiltPointed = false;
			swipePointed = false;
			a = false;
			p = false;
			s1 = false;
			s2 = false;
			s3 = false;
			swipe = new Vector2(0, 0);
			pointers = new PointerData[0];
		}
		if (!loaded)
		{
			// Ready once a frame has no pointers, no swipe, no buttons and no tilt. Tilt is
			// ignored in scheme 2, where it follows the device's orientation.
			if (!(pointers.Length != 0 || (tilt.magnitude != 0 && controls != 2 || (swipe.magnitude != 0 || a || p || s1 || s2 || s3))))
			{
				loaded = true;
			}
			if (!loaded)
			{
				tilt = new Vector2(0, 0);
				tiltPointed = false;
				swipePointed = false;
				a = false;
				p = false;
				s1 = false;
				s2 = false;
				s3 = false;
				swipe = new Vector2(0, 0);
				pointers = new PointerData[0];
			}
		}
		// The knob is placed from the final tilt, so it also shows keyboard, joystick and
		// accelerometer steering.
		AnimateTouchStick();
		// Nothing resets swipe at the start of the frame, so it is cleared here when no pointer
		// reached Swipe.
		if (!swipePointed)
		{
			swipe = new Vector2(0, 0);
		}
	}

	/// <summary>
	/// An existing pointer is kept while its finger is down; on Ended or Canceled it is dropped
	/// with its target cleared. Each finger in TouchPhase.Began gets a new pointer whose
	/// previousPosition is its start point, so its first swipe is zero. A touch with no pointer
	/// that did not just begin is ignored.
	/// </summary>
	private void  Touch()
	{
		if (pointerType != "touch")
		{
			return;
		}
		PointerData pointerData = null;
		int i = 0;
		int j = 0;
		UnityScript.Lang.Array array = new UnityScript.Lang.Array();
		for (i = 0; i < Input.touchCount; i++)
		{
			for (j = 0; j < pointers.Length; j++)
			{
				pointerData = pointers[j];
				if (pointerData.id == Input.GetTouch(i).fingerId)
				{
					if (Input.GetTouch(i).phase == TouchPhase.Ended || Input.GetTouch(i).phase == TouchPhase.Canceled)
					{
						pointerData.target = null;
					}
					else
					{
						array.Push(pointerData);
					}
				}
			}
		}
		for (i = 0; i < Input.touchCount; i++)
		{
			if (Input.GetTouch(i).phase == TouchPhase.Began)
			{
				pointerData = new PointerData();
				pointerData.id = Input.GetTouch(i).fingerId;
				pointerData.previousPosition = Input.GetTouch(i).position;
				array.Push(pointerData);
			}
		}
		pointers = ((PointerData[])array.ToBuiltin(typeof(PointerData)));
		for (i = 0; i < Input.touchCount; i++)
		{
			for (j = 0; j < pointers.Length; j++)
			{
				pointerData = pointers[j];
				if (pointerData.id == Input.GetTouch(i).fingerId)
				{
					pointerData.position = Input.GetTouch(i).position;
				}
			}
		}
	}

	/// <summary>
	/// Treats the left button as one pointer with id 0, kept while the button is held; pointers
	/// with other ids are dropped. A new one is created only when the list is empty, so a press
	/// made while touch pointers are listed starts one frame later.
	/// </summary>
	private void  Mouse()
	{
		if (pointerType != "mouse")
		{
			return;
		}
		PointerData pointerData = null;
		int i = 0;
		UnityScript.Lang.Array array = new UnityScript.Lang.Array();
		for (i = 0; i < pointers.Length; i++)
		{
			pointerData = pointers[i];
			if (pointerData.id == 0)
			{
				if (!Input.GetMouseButton(0))
				{
					pointerData.target = null;
				}
				else
				{
					array.Push(pointerData);
				}
			}
		}
		if (Input.GetMouseButton(0) && pointers.Length == 0)
		{
			pointerData = new PointerData();
			pointerData.id = 0;
			pointerData.previousPosition = Input.mousePosition;
			array.Push(pointerData);
		}
		pointers = ((PointerData[])array.ToBuiltin(typeof(PointerData)));
		for (i = 0; i < pointers.Length; i++)
		{
			pointerData = pointers[i];
			pointerData.position = Input.mousePosition;
		}
	}

	/// <summary>
	/// For the known controls, a pointer is refused when it is past its first frame or when a
	/// pointer handled earlier this frame already set that control's flag. The pad and this object
	/// are one GameObject, so both the tiltPointed and swipePointed checks apply to it. A pointer
	/// refused on its first frame can never capture a listed control later; any other object, or
	/// null, is always assigned.
	/// </summary>
	private void  SetPointerDataTarget(PointerData data, GameObject target)
	{
		if (target)
		{
			if (touchStick && target == touchStick)
			{
				if (tiltPointed || data.started)
				{
					return;
				}
			}
			if (target == this.gameObject)
			{
				if (swipePointed || data.started)
				{
					return;
				}
			}
			if (target == touchPad)
			{
				if (tiltPointed || data.started)
				{
					return;
				}
			}
			if (target.name == "BtnA")
			{
				if (a || data.started)
				{
					return;
				}
			}
			if (target.name == "BtnPause")
			{
				if (p || data.started)
				{
					return;
				}
			}
			if (target.name == "1")
			{
				if (s1 || data.started)
				{
					return;
				}
			}
			if (target.name == "2")
			{
				if (s2 || data.started)
				{
					return;
				}
			}
			if (target.name == "3")
			{
				if (s3 || data.started)
				{
					return;
				}
			}
			if (target.name == "BtnCycleControls")
			{
				if (data.started)
				{
					return;
				}
				// Each accepted press advances the scheme, and 4 wraps to 1.
				controls++;
				if (controls > 4)
				{
					controls = 1;
				}
				OnControlsChange();
			}
		}
		data.target = target;
	}

	/// <summary>
	/// A pointer without a target is raycast through cam and falls back to this object when nothing
	/// is hit. Keyboard and Joystick run after the pointers so they can see tiltPointed and the
	/// flags. Copying position into previousPosition at the end makes this frame the baseline for
	/// the next Swipe.
	/// </summary>
	private void  OnInput()
	{
		int i = 0;
		PointerData pointerData = null;
		for (i = 0; i < pointers.Length; i++)
		{
			pointerData = pointers[i];
			if (!pointerData.target)
			{
				Ray ray = cam.ScreenPointToRay(pointerData.position);
				RaycastHit raycastHit = default(RaycastHit);
				if (Physics.Raycast(ray, out raycastHit))
				{
					SetPointerDataTarget(pointerData, raycastHit.collider.gameObject);
				}
			}
			if (!pointerData.target)
			{
				SetPointerDataTarget(pointerData, this.gameObject);
			}
			if (pointerData.target)
			{
				// The stick steers only in scheme 1 and the pad only in schemes 3 and 4. Since the
				// pad is this object, a pointer on it also drives Swipe.
				if (controls == 1 && touchStick)
				{
					if (pointerData.target == touchStick)
					{
						OnTouchStickPoint(pointerData);
					}
				}
				if (pointerData.target == this.gameObject)
				{
					Swipe(pointerData);
				}
				if (pointerData.target == btnA)
				{
					a = true;
				}
				if (pointerData.target == btnPause)
				{
					p = true;
				}
				if (pointerData.target == slot1)
				{
					s1 = true;
				}
				if (pointerData.target == slot2)
				{
					s2 = true;
				}
				if (pointerData.target == slot3)
				{
					s3 = true;
				}
				if (controls == 3 || controls == 4)
				{
					if (pointerData.target == touchPad)
					{
						OnTouchPadPoint(pointerData);
					}
				}
			}
		}
		Keyboard();
		Joystick();
		if (controls == 2)
		{
			Accelerometer();
		}
		// Rescales to unit length and keeps the direction: (3, 4) becomes (0.6, 0.8).
		if (tilt.magnitude > 1)
		{
			tilt *= 1f / tilt.magnitude;
		}
		for (i = 0; i < pointers.Length; i++)
		{
			pointerData = pointers[i];
			pointerData.previousPosition = pointerData.position;
			pointerData.started = true;
		}
		// When pointer steering is released, tilt eases back toward zero instead of stopping at
		// once.
		if (tiltDevice == "pointer" && !tiltPointed)
		{
			if (tilt.x != 0)
			{
				tilt.x = Mathf.Lerp(tilt.x, 0, Time.deltaTime * lerp);
			}
			if (tilt.y != 0)
			{
				tilt.y = Mathf.Lerp(tilt.y, 0, Time.deltaTime * lerp);
			}
			if (tilt.magnitude < 0.05f)
			{
				tilt = new Vector2(0, 0);
			}
		}
		// An axis whose key is up eases toward zero. Keyboard copies the result into tilt on the
		// next frame.
		if (tiltDevice == "keyboard")
		{
			if (!Input.GetButton("Horizontal Keyboard"))
			{
				keyboard.x = Mathf.Lerp(keyboard.x, 0, Time.deltaTime * lerp);
			}
			if (!Input.GetButton("Vertical Keyboard"))
			{
				keyboard.y = Mathf.Lerp(keyboard.y, 0, Time.deltaTime * lerp);
			}
			if (keyboard.magnitude < 0.05f)
			{
				keyboard = new Vector2(0, 0);
			}
		}
		if (tiltDevice == "joystick")
		{
			if (joystickType == "digital")
			{
				if (Input.GetAxis("Horizontal Joystick") == 0)
				{
					joystick.x = Mathf.Lerp(joystick.x, 0, Time.deltaTime * lerp);
				}
				if (Input.GetAxis("Vertical Joystick") == 0)
				{
					joystick.y = Mathf.Lerp(joystick.y, 0, Time.deltaTime * lerp);
				}
				if (joystick.magnitude < 0.05f)
				{
					joystick = new Vector2(0, 0);
				}
			}
		}
	}

	/// <summary>
	/// Per axis, tilt is the world distance from the stick centre divided by the 96-unit radius,
	/// signed by side. A finger landing 48 units right stores 0.5 as the offset and reads 0; moving
	/// on to 96 units right reads 1 - 0.5 = 0.5. tiltPointed is set even without a stick.
	/// </summary>
	public virtual void  OnTouchStickPoint(PointerData data)
	{
		tiltPointed = true;
		if (!touchStick)
		{
			return;
		}
		tiltDevice = "pointer";
		Vector3 point = cam.ScreenToWorldPoint(data.position);
		Vector2 distance = new Vector2(0, 0);
		Vector2 sign = new Vector2(0, 0);
		const float radius = 96F;
		if (point.x > touchStick.transform.position.x)
		{
			sign.x = 1;
		}
		else
		{
			sign.x = -1;
		}
		if (point.y > touchStick.transform.position.y)
		{
			sign.y = 1;
		}
		else
		{
			sign.y = -1;
		}
		distance.x = Vector2.Distance(new Vector2(touchStick.transform.position.x, 0), new Vector2(point.x, 0));
		distance.y = Vector2.Distance(new Vector2(touchStick.transform.position.y, 0), new Vector2(point.y, 0));
		tilt.x = distance.x / radius * sign.x;
		tilt.y = distance.y / radius * sign.y;
		if (!data.started)
		{
			tiltPointerOffset = tilt;
		}
		tilt -= tiltPointerOffset;
	}

	/// <summary>
	/// Once no pointer steers and any keyboard axis is non-zero, the keyboard takes over tilt from
	/// zero. While it owns tilt, a held key eases its axis toward 1 or -1.
	/// </summary>
	private void  Keyboard()
	{
		if (!tiltPointed)
		{
			if (tiltDevice != "keyboard")
			{
				if (Input.GetAxis("Horizontal Keyboard") != 0 || Input.GetAxis("Vertical Keyboard") != 0)
				{
					tilt = new Vector2(0, 0);
					keyboard = new Vector2(0, 0);
					tiltDevice = "keyboard";
				}
			}
			if (tiltDevice == "keyboard")
			{
				if (Input.GetButton("Horizontal Keyboard"))
				{
					if (Input.GetAxis("Horizontal Keyboard") > 0)
					{
						keyboard.x = Mathf.Lerp(keyboard.x, 1, Time.deltaTime * lerp);
					}
					else
					{
						keyboard.x = Mathf.Lerp(keyboard.x, -1, Time.deltaTime * lerp);
					}
				}
				if (Input.GetButton("Vertical Keyboard"))
				{
					if (Input.GetAxis("Vertical Keyboard") > 0)
					{
						keyboard.y = Mathf.Lerp(keyboard.y, 1, Time.deltaTime * lerp);
					}
					else
					{
						keyboard.y = Mathf.Lerp(keyboard.y, -1, Time.deltaTime * lerp);
					}
				}
				tilt.x = keyboard.x;
				tilt.y = keyboard.y;
			}
		}
		// Keys only add to the buttons: a flag already set by a pointer stays true. The number
		// keys work from either the top row or the keypad.
		if (!a)
		{
			a = Input.GetKey(KeyCode.Space);
		}
		if (!p)
		{
			p = Input.GetKey(KeyCode.P);
		}
		if (!s1)
		{
			bool flag = Input.GetKey(KeyCode.Alpha1);
			if (!flag)
			{
				flag = Input.GetKey(KeyCode.Keypad1);
			}
			s1 = flag;
		}
		if (!s2)
		{
			bool flag2 = Input.GetKey(KeyCode.Alpha2);
			if (!flag2)
			{
				flag2 = Input.GetKey(KeyCode.Keypad2);
			}
			s2 = flag2;
		}
		if (!s3)
		{
			bool flag3 = Input.GetKey(KeyCode.Alpha3);
			if (!flag3)
			{
				flag3 = Input.GetKey(KeyCode.Keypad3);
			}
			s3 = flag3;
		}
	}

	/// <summary>
	/// Takes over tilt only while tilt is zero, and judges the joystick's kind at such a moment. An
	/// axis reading exactly 1 or -1 marks a digital pad, which is eased like the keyboard; any
	/// other reading is analog and copied straight into tilt.
	/// </summary>
	private void  Joystick()
	{
		if (tiltPointed)
		{
			return;
		}
		if (tiltDevice == "joystick")
		{
			if (tilt.magnitude == 0)
			{
				if (Mathf.Abs(Input.GetAxis("Horizontal Joystick")) == 1 || Mathf.Abs(Input.GetAxis("Vertical Joystick")) == 1)
				{
					joystickType = "digital";
				}
				else
				{
					joystickType = "analog";
				}
			}
			if (joystickType == "analog")
			{
				tilt.x = Input.GetAxis("Horizontal Joystick");
				tilt.y = Input.GetAxis("Vertical Joystick");
			}
			else
			{
				if (Input.GetAxis("Horizontal Joystick") != 0)
				{
					if (Input.GetAxis("Horizontal Joystick") > 0)
					{
						joystick.x = Mathf.Lerp(joystick.x, 1, Time.deltaTime * lerp);
					}
					else
					{
						joystick.x = Mathf.Lerp(joystick.x, -1, Time.deltaTime * lerp);
					}
				}
				if (Input.GetAxis("Vertical Joystick") != 0)
				{
					if (Input.GetAxis("Vertical Joystick") > 0)
					{
						joystick.y = Mathf.Lerp(joystick.y, 1, Time.deltaTime * lerp);
					}
					else
					{
						joystick.y = Mathf.Lerp(joystick.y, -1, Time.deltaTime * lerp);
					}
				}
				tilt.x = joystick.x;
				tilt.y = joystick.y;
			}
		}
		if (tiltDevice != "joystick")
		{
			if (tilt.magnitude == 0)
			{
				if (Input.GetAxis("Horizontal Joystick") != 0 || Input.GetAxis("Vertical Joystick") != 0)
				{
					tilt = new Vector2(0, 0);
					joystick = new Vector2(0, 0);
					tiltDevice = "joystick";
				}
			}
		}
	}

	/// <summary>
	/// In scheme 3 the centre is the player's screen point from Camera.main, mapped into cam's
	/// world space and used without an offset, so tilt points from the player toward the raised
	/// touch; without a player nothing happens. In scheme 4 the centre is the pad's position, and
	/// the first-frame value is subtracted as for the stick. A point 192 units right gives 2, which
	/// OnInput clamps.
	/// </summary>
	public virtual void  OnTouchPadPoint(PointerData data)
	{
		if (controls == 3 && !player)
		{
			return;
		}
		tiltPointed = true;
		tiltDevice = "pointer";
		Vector2 position = data.position;
		if (controls == 3)
		{
			// In player-relative drag, the touch point is raised by 7.5% of the screen height, so
			// the input reads as if above the finger. For example, on a 1000 px screen that is 75
			// px. The pointer keeps its own position, so the swipe baseline is not raised.
			position.y += UnityBuiltins.parseFloat(Screen.height) * 0.075F;
		}
		Vector3 point = cam.ScreenToWorldPoint(position);
		Vector2 distance = new Vector2(0, 0);
		Vector2 sign = new Vector2(0, 0);
		const float radius = 96F;
		Vector2 centre = default(Vector2);
		if (controls == 3)
		{
			Vector3 playerScreenPoint = default(Vector3);
			Vector3 playerPoint = default(Vector3);
			GameObject playerObject = player;
			if (!playerObject)
			{
				playerObject = this.gameObject;
			}
			playerScreenPoint = Camera.main.WorldToScreenPoint(playerObject.transform.position);
			playerPoint = cam.ScreenToWorldPoint(playerScreenPoint);
			centre = new Vector2(playerPoint.x, playerPoint.y);
		}
		else
		{
			if (controls == 4)
			{
				centre = new Vector2(touchPad.transform.position.x, touchPad.transform.position.y);
			}
		}
		distance.x = Vector2.Distance(new Vector2(centre.x, 0), new Vector2(point.x, 0));
		distance.y = Vector2.Distance(new Vector2(centre.y, 0), new Vector2(point.y, 0));
		if (point.x > centre.x)
		{
			sign.x = 1;
		}
		else
		{
			sign.x = -1;
		}
		if (point.y > centre.y)
		{
			sign.y = 1;
		}
		else
		{
			sign.y = -1;
		}
		tilt.x = distance.x / radius * sign.x;
		tilt.y = distance.y / radius * sign.y;
		if (!data.started)
		{
			if (controls == 3)
			{
				tiltPointerOffset = new Vector2(0, 0);
			}
			else
			{
				if (controls == 4)
				{
					tiltPointerOffset = tilt;
				}
			}
		}
		tilt -= tiltPointerOffset;
	}

	/// <summary>
	/// Takes over tilt only once a non-zero reading arrives. With offset (0, 0.5), sensitivity 3
	/// and a y acceleration of -0.5, tilt.y is (-0.5 + 0.5) * 3 = 0, so holding the device at that
	/// angle is neutral.
	/// </summary>
	private void  Accelerometer()
	{
		Vector3 acceleration = Input.acceleration;
		if (tiltDevice != "accelerometer")
		{
			if (acceleration.x == 0 && acceleration.y == 0)
			{
				return;
			}
			tiltDevice = "accelerometer";
		}
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			tilt.x = acceleration.x;
			tilt.y = acceleration.y;
		}
		else
		{
			if (Application.platform == RuntimePlatform.Android)
			{
				tilt.x = acceleration.x;
				tilt.y = acceleration.y;
			}
		}
		tilt.x = tilt.x + accelerometerOffset.x;
		tilt.y = tilt.y + accelerometerOffset.y;
		tilt.x *= accelerometerSensitivity;
		tilt.y *= accelerometerSensitivity;
	}

	/// <summary>
	/// Each axis of the movement since the last frame is divided by the screen size and doubled. So
	/// 50 px right on a 1000 px wide screen gives 0.1, and an axis that did not move has sign 0.
	/// </summary>
	private void  Swipe(PointerData data)
	{
		swipePointed = true;
		Vector2 distance = new Vector2(Vector2.Distance(new Vector2(data.position.x, 0), new Vector2(data.previousPosition.x, 0)), Vector2.Distance(new Vector2(data.position.y, 0), new Vector2(data.previousPosition.y, 0)));
		Vector2 scaled = new Vector2(distance.x / (float)Screen.width * 2F, distance.y / (float)Screen.height * 2F);
		Vector2 sign = new Vector2(0, 0);
		if (data.position.x < data.previousPosition.x)
		{
			sign.x = -1;
		}
		else
		{
			if (data.position.x > data.previousPosition.x)
			{
				sign.x = 1;
			}
		}
		if (data.position.y < data.previousPosition.y)
		{
			sign.y = -1;
		}
		else
		{
			if (data.position.y > data.previousPosition.y)
			{
				sign.y = 1;
			}
		}
		swipe = new Vector2(scaled.x * sign.x, scaled.y * sign.y);
	}

	/// <summary>
	/// Puts the knob 96 units times tilt from the stick's centre, the radius used to read input, so
	/// full tilt places it on the rim.
	/// </summary>
	private void  AnimateTouchStick()
	{
		if (!touchStick)
		{
			return;
		}
		const float radius = 96F;
		float num2 = touchStick.transform.position.x + radius * tilt.x;
		Vector3 position = touchStickSprite.transform.position;
		position.x = num2;
		touchStickSprite.transform.position = position;
		float num3 = touchStick.transform.position.y + radius * tilt.y;
		Vector3 position2 = touchStickSprite.transform.position;
		position2.y = num3;
		touchStickSprite.transform.position = position2;
	}

	/// <summary>
	/// Without a stick, nothing changes. Otherwise schemes other than 1 set tiltDevice to
	/// "pointer", so leftover tilt eases to zero in OnInput.
	/// </summary>
	private void  OnControlsChange()
	{
		if (!touchStick)
		{
			return;
		}
		if (controls == 1)
		{
			touchStick.SetActiveRecursively(true);
		}
		else
		{
			touchStick.SetActiveRecursively(false);
		}
		if (controls != 1)
		{
			tiltDevice = "pointer";
		}
	}

	public virtual void  SetPlayer(GameObject value)
	{
		player = value;
	}

	/// <summary>
	/// Returns the live array itself, so callers see the same PointerData objects this component
	/// updates.
	/// </summary>
	public virtual PointerData[]  GetPointers()
	{
		return pointers;
	}

	public virtual void  Main()
	{
	}
}
