/*
 * Pauses game time while shown and trims any parenthesised suffix from its name.
 */
using System;
using UnityEngine;

[Serializable]
public class PopupConnecting : MonoBehaviour
{
	public virtual void Awake()
	{
		Startup.Init();
		Time.timeScale = 0f;
		gameObject.name = gameObject.name.Split(new char[] { "("[0] })[0];
	}

	public virtual void Main()
	{
	}
}
