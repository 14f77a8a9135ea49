/*
 * Touch button that sends configurable messages to objects found by tag on touch down, out and up.
 * It shows its pressed look by tinting the material color and keeps the color's alpha. Awake looks
 * up the three targets from their tags and sets the released tint. Out and up messages need a
 * preceding down, tracked by the pressing flag, and a selected button keeps the pressed tint.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class TouchButtonTint : MonoBehaviour
{
	public string downTargetTag = String.Empty;

	public string downFunction = String.Empty;

	public string downArgument = String.Empty;

	private GameObject downTarget;

	public string outTargetTag = String.Empty;

	public string outFunction = String.Empty;

	public string outArgument = String.Empty;

	private GameObject outTarget;

	public string upTargetTag = String.Empty;

	public string upFunction = String.Empty;

	public string upArgument = String.Empty;

	private GameObject upTarget;

	/// <summary>
	/// Set by a touch down and cleared by out or up, this flag gates the out and up messages.
	/// </summary>
	private bool pressing;

	public bool animateOnInput = true;

	private bool selected;

	private string currentState = "off";

	/// <summary>
	/// When false, a release restores the plain tint after unstickDelay seconds, unless a new press
	/// arrives during the wait.
	/// </summary>
	public bool stickToDownStateWhenReleased = true;

	public float unstickDelay;

	public virtual void Awake()
	{
		SetDownTarget(downTargetTag);
		SetOutTarget(outTargetTag);
		SetUpTarget(upTargetTag);
		SetState("off");
	}

	public virtual void OnTouchDown()
	{
		if (downTarget && downFunction.Length != 0)
		{
			if (downArgument.Length != 0)
			{
				downTarget.SendMessage(downFunction, downArgument, SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				downTarget.SendMessage(downFunction, SendMessageOptions.DontRequireReceiver);
			}
		}
		pressing = true;
		if (animateOnInput)
		{
			SetState("on");
		}
	}

	public virtual void OnTouchOut()
	{
		// Leaving the button sends outFunction only if a touch down came first.
		if (pressing && outTarget && outFunction.Length != 0)
		{
			if (outArgument.Length != 0)
			{
				outTarget.SendMessage(outFunction, outArgument, SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				outTarget.SendMessage(outFunction, SendMessageOptions.DontRequireReceiver);
			}
		}
		pressing = false;
		if (!selected && animateOnInput)
		{
			SetState("off");
		}
	}

	public virtual IEnumerator OnTouchUp()
	{
		if (pressing && upTarget && upFunction.Length != 0)
		{
			if (upArgument.Length != 0)
			{
				upTarget.SendMessage(upFunction, upArgument, SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				upTarget.SendMessage(upFunction, SendMessageOptions.DontRequireReceiver);
			}
		}
		pressing = false;
		if (animateOnInput && !stickToDownStateWhenReleased)
		{
			yield return new WaitForSeconds(unstickDelay);
			// The recheck keeps a press made during the delay from losing its tint.
			if (!pressing)
			{
				SetState("off");
			}
		}
	}

	public virtual bool GetPressing()
	{
		return pressing;
	}

	public virtual void SetState(string state)
	{
		if (selected)
		{
			state = "on";
		}
		if (renderer)
		{
			// Only "on" gives the pressed tint, and any other string restores white.
			if (state == "on")
			{
				// Alpha is read back from the current color, so tinting never changes
				// transparency.
				renderer.material.color = new Color(0.902f, 0.098f, 0.224f, renderer.material.color.a);
			}
			else
			{
				renderer.material.color = new Color(1, 1, 1, renderer.material.color.a);
			}
		}
		currentState = state;
	}

	/// <summary>
	/// Only the exact text "true" selects the button, and anything else deselects it and restores
	/// white.
	/// </summary>
	public virtual void SetSelected(string value)
	{
		if (value == "true")
		{
			selected = true;
			SetState("on");
		}
		else
		{
			selected = false;
			SetState("off");
		}
	}

	public virtual void SetDownTarget(string tag)
	{
		// The tag is stored even when empty, but an empty tag leaves the previous target in place.
		downTargetTag = tag;
		if (tag.Length != 0)
		{
			downTarget = GameObject.FindWithTag(tag);
		}
	}

	public virtual void SetOutTarget(string tag)
	{
		outTargetTag = tag;
		if (tag.Length != 0)
		{
			outTarget = GameObject.FindWithTag(tag);
		}
	}

	public virtual void SetUpTarget(string tag)
	{
		upTargetTag = tag;
		if (tag.Length != 0)
		{
			upTarget = GameObject.FindWithTag(tag);
		}
	}

	/// <summary>
	/// Assigns the target object directly, with no tag search.
	/// </summary>
	public virtual void SetDownTarget2(GameObject obj)
	{
		downTargetTag = tag;
		downTarget = obj;
	}

	public virtual void SetOutTarget2(GameObject obj)
	{
		outTargetTag = tag;
		outTarget = obj;
	}

	public virtual void SetUpTarget2(GameObject obj)
	{
		upTargetTag = tag;
		upTarget = obj;
	}

	public virtual void Main()
	{
	}
}
