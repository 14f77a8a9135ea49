/*
 * Turns Gamepad outputs on the same GameObject into Player commands each frame, using a scheme
 * read from PlayerPrefs. Swipes give relative moves, while taps on screen regions and device tilt
 * give absolute ones. Nothing happens until SetPlayer supplies a player.
 */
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

	/// <summary>
	/// Scales the swipe threshold by physical screen width: the steps reduce to Screen.width * 163
	/// / dpi, so a 640 px screen at 326 dpi gives 320 and a multiplier of 1. When the dpi is
	/// unknown the multiplier is 320 / Screen.width.
	/// </summary>
	public virtual void  Awake()
	{
		gamepad = ((Gamepad)gameObject.GetComponent(typeof(Gamepad)));
		float dpi = Screen.dpi;
		const float referenceWidth = 320F;
		float width = Screen.width;
		if (Mathf.Round(dpi) != 0)
		{
			const float referenceDpi = 163F;
			float widthScale = width / referenceWidth;
			float dpiScale = dpi / referenceDpi;
			width = referenceWidth * widthScale;
			width /= dpiScale;
		}
		dpiMultiplier = 1f / (width / referenceWidth);
	}

	public virtual void  Start()
	{
		// Any name other than "tap" or "tilt", including a missing value, gives swipe.
		string scheme = PlayerPrefs.GetString("ControlScheme");
		if (scheme == "tap")
		{
			controls = ControlType.tap;
		}
		else
		{
			if (scheme == "swipe")
			{
				controls = ControlType.swipe;
			}
			else
			{
				if (scheme == "tilt")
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
		// At multiplier 1 this is 0.06, about 30 px of movement in one frame on a 1000 px wide
		// screen.
		float minSwipe = 0.06f * dpiMultiplier;
		int moveX = (int)direction.x;
		float jump = 0;
		if (controls == ControlType.swipe)
		{
			if (gamepad.swipePointed)
			{
				// Only upward swipes pass the vertical test, because y is not made absolute.
				// Direction is cleared after each check, so each qualifying frame sends one
				// relative command.
				if (Mathf.Abs(gamepad.swipe.x) > gamepad.swipe.y)
				{
					if (Mathf.Abs(gamepad.swipe.x) >= minSwipe)
					{
						direction.x = gamepad.swipe.x / Mathf.Abs(gamepad.swipe.x);
					}
				}
				else
				{
					if (gamepad.swipe.y >= minSwipe)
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
					PointerData pointerData = gamepad.GetPointers()[0];
					float width = Screen.width;
					float height = Screen.height;
					float third = width / 3f;
					// On a 900 px wide screen in the lower half, x 100 gives -1, 450 gives 0 and
					// 850 gives 1. In the upper half, moveX keeps the last direction and the touch
					// jumps.
					if (pointerData.position.y < height * 0.5f)
					{
						if (pointerData.position.x < third)
						{
							moveX = -1;
						}
						else
						{
							if (pointerData.position.x > width - third)
							{
								moveX = 1;
							}
							else
							{
								moveX = 0;
							}
						}
					}
					player.OnInput(new Vector2(moveX, 0), "absolute");
					direction.x = moveX;
					if (pointerData.position.y >= height * 0.5f)
					{
						jump = 1;
					}
					if (!continuousJump)
					{
						if (jump == 0)
						{
							direction.y = 0;
						}
						if (direction.y != 0)
						{
							jump = 0;
						}
						if (jump != 0)
						{
							direction.y = 1;
						}
					}
					player.OnInput(new Vector2(moveX, jump), "absolute");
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
						moveX = -1;
					}
					else
					{
						if (gamepad.tilt.x > 0.33f)
						{
							moveX = 1;
						}
						else
						{
							moveX = 0;
						}
					}
					player.OnInput(new Vector2(moveX, 0), "absolute");
					direction.x = moveX;
					// jump is always 0 here, so only a swipe-area touch can make this scheme jump.
					if (jump < 0.33f)
					{
						jump = 0;
					}
					else
					{
						jump = 1;
					}
					if (continuousJump)
					{
						if (gamepad.swipePointed)
						{
							jump = 1;
						}
					}
					else
					{
						if (gamepad.swipePointed)
						{
							if (direction.y != 0)
							{
								jump = 0;
							}
							else
							{
								jump = 1;
							}
						}
						else
						{
							if (jump == 0)
							{
								direction.y = 0;
							}
						}
						if (direction.y != 0)
						{
							jump = 0;
						}
						if (jump != 0)
						{
							direction.y = 1;
						}
					}
					player.OnInput(new Vector2(moveX, jump), "absolute");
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
