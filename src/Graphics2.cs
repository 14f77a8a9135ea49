/*
 * Reports whether the device is low spec, and always answers no.
 */
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

public static class Graphics2
{
	public static bool IsLowSpec()
	{
		return false;
	}
}
