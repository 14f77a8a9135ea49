/*
 * Helpers for points on a circle, grouped integer text and circle-in-rectangle tests.
 */
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

public static class Math2
{
	public static Vector2 GetCircumferencePoint(Vector2 o, float r, float a)
	{
		// The angle is in degrees, so a=90 and r=2 about the origin give roughly (0, 2).
		float x = o.x + r * Mathf.Cos(a * 3.1415927f / 180f);
		float y = o.y + r * Mathf.Sin(a * 3.1415927f / 180f);
		return new Vector2(x, y);
	}

	public static string GetIntFormatted(int value)
	{
		if (value <= 999)
		{
			return value.ToString();
		}
		return value.ToString("0,0");
	}

	public static bool IsCircleInsideRectangle(Vector2 origin, float radius, Rect rect)
	{
		// A circle that touches an edge counts as outside, because every test uses >= or <=.
		return !(origin.x + radius >= rect.xMax) && !(origin.x - radius <= rect.xMin) && !(origin.y + radius >= rect.yMax) && !(origin.y - radius <= rect.yMin);
	}
}
