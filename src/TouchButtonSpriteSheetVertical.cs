/*
 * Touch button that sends configurable messages to objects found by tag on touch down, out and up.
 * It shows its pressed or released look by moving the texture to a row of a sprite sheet. Awake
 * resolves the targets and finds the RadioOn and RadioOff children, then sets the released row.
 * Out and up messages go out only after a down has set the pressing flag. A selected button stays
 * on the pressed row whatever state is asked for.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class TouchButtonSpriteSheetVertical : MonoBehaviour
{
	/// <summary>
	/// Awake uses this tag to look up the object that receives downFunction, and an empty tag
	/// leaves no target.
	/// </summary>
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
	/// Set by a touch down and cleared by out or up, this flag gates the out and up messages and
	/// the delayed release.
	/// </summary>
	private bool pressing;

	/// <summary>
	/// These give the sprite sheet grid, and SetState scales the texture to one cell of columns by
	/// rows.
	/// </summary>
	public int columns = 1;

	public int rows = 2;

	public bool animateOnInput = true;

	private bool selected;

	private bool @checked;

	private string currentState = "off";

	private GameObject radioOff;

	private GameObject radioOn;

	/// <summary>
	/// When false, a release goes back to the off row after unstickDelay seconds, unless the button
	/// is pressed again meanwhile.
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
			if (childName == "RadioOn")
			{
				radioOn = child.gameObject;
			}
			else if (childName == "RadioOff")
			{
				radioOff = child.gameObject;
			}
		}
		SetState("off");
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
		// Without a preceding touch down, leaving the button sends nothing.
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
		// With sticking on, the button stays on the pressed row after release until out or
		// SetSelected changes it.
		if (animateOnInput && !stickToDownStateWhenReleased)
		{
			yield return new WaitForSeconds(unstickDelay);
			// The recheck keeps a press that arrives during the wait from being cleared.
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
		// Both the scale and the offset below are fractions of the whole texture.
		Vector2 scale = new Vector2(1f / UnityBuiltins.parseFloat(columns), 1f / UnityBuiltins.parseFloat(rows));
		float row = default(float);
		float column = default(float);
		switch (state)
		{
		case "on":
			row = 1;
			break;
		case "off":
			row = 0;
			break;
		default:
			row = 0;
			break;
		}
		if (renderer)
		{
			// Rows count from the top: with rows=2 the scale is 0.5, so off (row 0) gives offset y
			// 0.5 and on (row 1) gives y 0. The column stays 0, so the first column is always
			// used.
			Vector2 offset = new Vector2(column * scale.x, 1f - scale.y - row * scale.y);
			renderer.material.SetTextureOffset("_MainTex", offset);
			renderer.material.SetTextureScale("_MainTex", scale);
		}
		currentState = state;
	}

	/// <summary>
	/// This shows exactly one of the two radio children, and any state other than "on" shows
	/// RadioOff.
	/// </summary>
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
	/// Only the exact text "true" selects the button, and anything else deselects it.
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

	/// <summary>
	/// Assigns the target object directly, with no tag search.
	/// </summary>
	public virtual void SetDownTarget2(GameObject obj)
	{
		downTarget = obj;
	}

	public virtual void SetOutTarget2(GameObject obj)
	{
		outTarget = obj;
	}

	public virtual void SetUpTarget2(GameObject obj)
	{
		upTarget = obj;
	}

	public virtual void Main()
	{
	}
}
