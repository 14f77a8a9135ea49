using System;
using UnityEngine;
[Serializable]
public class GamepadExtended : MonoBehaviour
{
	public ControlType controls = ControlType.accelerometer;

	public Vector2 direction = new Vector2(0, 0);

	private Gamepad gamepad;

	private Player player;

	private float dpiMultiplier = 1;

	private bool continuousJump = true;

	public virtual void  Awake()
	{
		gamepad = ((Gamepad)gameObject.GetComponent(typeof(Gamepad)));
		float num = Screen.dpi;
		const float num2 = 320F;
		float num3 = Screen.width;
		// When dpi is known, the width is normalised to a 163 dpi reference. For example, 640 px
		// at 326 dpi counts as 320, giving a multiplier of 1. Unknown dpi (0) uses raw pixels.
		if (Mathf.Round(num) != 0)
		{
			const float num4 = 163F;
			float num5 = num3 / num2;
			float num6 = num / num4;
			num3 = num2 * num5;
			num3 /= num6;
		}
		dpiMultiplier = 1f / (num3 / num2);
	}

	public virtual void  Start()
	{
		string a = PlayerPrefs.GetString("ControlScheme");
		string b = a;
		if (b == "tap")
		{
			controls = ControlType.tap;
		}
		else
		{
			if (b == "swipe")
			{
				controls = ControlType.swipe;
			}
			else
			{
				if (b == "tilt")
				{
					controls = ControlType.accelerometer;
				}
				else
				{
					controls = ControlType.swipe;
				}
			}
		}
	}

	public virtual void  Update()
	{
		if (!player)
		{
			return;
		}
		// Minimum swipe magnitude per frame, larger on physically smaller screens.
		float num = 0.06f * dpiMultiplier;
		int num3 = (int)direction.x;
		float num4 = 0;
		if (controls == ControlType.swipe)
		{
			if (gamepad.swipePointed)
			{
				// Horizontal wins only if its size exceeds the signed vertical value. A downward
				// swipe therefore always counts as horizontal, and there is no downward command.
				if (Mathf.Abs(gamepad.swipe.x) > gamepad.swipe.y)
				{
					if (Mathf.Abs(gamepad.swipe.x) >= num)
					{
						direction.x = gamepad.swipe.x / Mathf.Abs(gamepad.swipe.x);
					}
				}
				else
				{
					if (gamepad.swipe.y >= num)
					{
						direction.y = 1;
					}
				}
				if (direction.magnitude != 0)
				{
					player.OnInput(direction, "relative");
				}
				direction = new Vector2(0, 0);
			}
			else
			{
				direction = new Vector2(0, 0);
			}
		}
		else
		{
			if (controls == ControlType.tap)
			{
				if (gamepad.swipePointed)
				{
					// This reads only the first pointer. The swipePointed check ensures there is
					// at least one.
					PointerData pointerData = gamepad.GetPointers()[0];
					float num5 = Screen.width;
					float num6 = Screen.height;
					float num7 = num5 / 3f;
					// The lower half splits into left, middle and right thirds for movement. Any
					// touch in the upper half keeps the last x direction and jumps.
					if (pointerData.position.y < num6 * 0.5f)
					{
						if (pointerData.position.x < num7)
						{
							num3 = -1;
						}
						else
						{
							if (pointerData.position.x > num5 - num7)
							{
								num3 = 1;
							}
							else
							{
								num3 = 0;
							}
						}
					}
					player.OnInput(new Vector2(num3, 0), "absolute");
					direction.x = num3;
					if (pointerData.position.y >= num6 * 0.5f)
					{
						num4 = 1;
					}
					// Without continuous jumping, a held touch jumps once. direction.y latches on
					// the first frame and suppresses the jump until released.
					if (!continuousJump)
					{
						if (num4 == 0)
						{
							direction.y = 0;
						}
						if (direction.y != 0)
						{
							num4 = 0;
						}
						if (num4 != 0)
						{
							direction.y = 1;
						}
					}
					player.OnInput(new Vector2(num3, num4), "absolute");
				}
				else
				{
					direction.y = 0;
				}
			}
			else
			{
				if (controls == ControlType.accelerometer)
				{
					if (gamepad.tilt.x < -0.33f)
					{
						num3 = -1;
					}
					else
					{
						if (gamepad.tilt.x > 0.33f)
						{
							num3 = 1;
						}
						else
						{
							num3 = 0;
						}
					}
					player.OnInput(new Vector2(num3, 0), "absolute");
					direction.x = num3;
					// num4 is always 0 here, so only a swipe-area touch can make this scheme jump.
					if (num4 < 0.33f)
					{
						num4 = 0;
					}
					else
					{
						num4 = 1;
					}
					if (continuousJump)
					{
						if (gamepad.swipePointed)
						{
							num4 = 1;
						}
					}
					else
					{
						if (gamepad.swipePointed)
						{
							if (direction.y != 0)
							{
								num4 = 0;
							}
							else
							{
								num4 = 1;
							}
						}
						else
						{
							if (num4 == 0)
							{
								direction.y = 0;
							}
						}
						if (direction.y != 0)
						{
							num4 = 0;
						}
						if (num4 != 0)
						{
							direction.y = 1;
						}
					}
					player.OnInput(new Vector2(num3, num4), "absolute");
				}
			}
		}
	}

	public virtual void  SetPlayer(Player value)
	{
		player = value;
	}

	public virtual void  Main()
	{
	}
}
