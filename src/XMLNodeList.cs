/*
 * Array subtype that XMLNode returns for lists of child nodes.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class XMLNodeList : UnityScript.Lang.Array
{
	public XMLNodeList()
	{
	}
}
