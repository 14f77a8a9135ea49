/*
 * Touch button that sends configurable messages to objects found by tag on touch down, out and up.
 * It shows its state by activating one of two child objects named On and Off. Awake resolves the
 * targets and finds the On, Off, RadioOn and RadioOff children by name, then sets the released and
 * radio-off looks. Out and up messages go out only after a down has set the pressing flag, and a
 * selected button keeps showing On.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class TouchButtonTwoMaterials : MonoBehaviour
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

	private bool @checked;

	private string currentState = "off";

	/// <summary>
	/// SetState swaps these children, and unless both are found a state change only updates
	/// currentState.
	/// </summary>
	private GameObject stateOff;

	private GameObject stateOn;

	private GameObject radioOff;

	private GameObject radioOn;

	/// <summary>
	/// When false, a release shows Off again after unstickDelay seconds, unless a new press arrives
	/// during the wait.
	/// </summary>
	public bool stickToDownStateWhenReleased = true;

	public float unstickDelay;

	public virtual void Awake()
	{
		SetDownTarget(downTargetTag);
		SetOutTarget(outTargetTag);
		SetUpTarget(upTargetTag);
		// Children are matched by exact name, other names are ignored, and a later match
		// overwrites an earlier one.
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(transform);
		while (enumerator.MoveNext())
		{
			Transform child = enumerator.Current as Transform;
			UnityRuntimeServices.Update(enumerator, child);
			string childName = child.gameObject.name;
			if (childName == "On")
			{
				stateOn = child.gameObject;
			}
			else if (childName == "Off")
			{
				stateOff = child.gameObject;
			}
			else if (childName == "RadioOn")
			{
				radioOn = child.gameObject;
			}
			else if (childName == "RadioOff")
			{
				radioOff = child.gameObject;
			}
		}
		if (stateOn)
		{
			// The On child's renderer is enabled here, so the object shows once SetState activates
			// it.
			stateOn.renderer.enabled = true;
		}
		// SetState runs only when an On child exists, and it swaps nothing unless Off was also
		// found.
		if (stateOn)
		{
			SetState("off");
		}
		// SetRadio runs only when a RadioOn child was found.
		if (radioOn)
		{
			SetRadio("off");
		}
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
			// The recheck keeps a press made during the delay from being switched back to Off.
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
		if (stateOff && stateOn)
		{
			// Any state other than "on" falls through to show Off.
			switch (state)
			{
			case "on":
				stateOn.SetActiveRecursively(true);
				stateOff.SetActiveRecursively(false);
				break;
			case "off":
				stateOn.SetActiveRecursively(false);
				stateOff.SetActiveRecursively(true);
				break;
			default:
				stateOn.SetActiveRecursively(false);
				stateOff.SetActiveRecursively(true);
				break;
			}
		}
		currentState = state;
	}

	public virtual void SetRadio(string state)
	{
		switch (state)
		{
		case "on":
			radioOn.SetActiveRecursively(true);
			radioOff.SetActiveRecursively(false);
			break;
		case "off":
			radioOn.SetActiveRecursively(false);
			radioOff.SetActiveRecursively(true);
			break;
		default:
			radioOn.SetActiveRecursively(false);
			radioOff.SetActiveRecursively(true);
			break;
		}
		// SetRadio and SetState both write currentState, so whichever ran last decides its value.
		currentState = state;
	}

	/// <summary>
	/// Only the exact text "true" selects the button and shows On, and anything else deselects it.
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

	/// <summary>
	/// An empty tag keeps the previously set target.
	/// </summary>
	public virtual void SetDownTarget(string tag)
	{
		if (tag.Length != 0)
		{
			downTarget = GameObject.FindWithTag(tag);
		}
	}

	public virtual void SetOutTarget(string tag)
	{
		if (tag.Length != 0)
		{
			outTarget = GameObject.FindWithTag(tag);
		}
	}

	public virtual void SetUpTarget(string tag)
	{
		if (tag.Length != 0)
		{
			upTarget = GameObject.FindWithTag(tag);
		}
	}

	public virtual void Main()
	{
	}
}
