/*
 * Tree node stored as a hash from names to values, read with paths whose keys and list indexes are
 * separated by '>'.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class XMLNode : Boo.Lang.Hash
{
	public XMLNode()
	{
	}

	public virtual XMLNodeList GetNodeList(string path)
	{
		return GetObject(path) as XMLNodeList;
	}

	public virtual XMLNode GetNode(string path)
	{
		return GetObject(path) as XMLNode;
	}

	public virtual string GetValue(string path)
	{
		return GetObject(path) as string;
	}

	/// <summary>
	/// An array value must be followed by an index, so "items&gt;1&gt;name" takes element 1 of
	/// items and returns its name. Any value that is not an array, a nested node included, is
	/// returned at once even when path parts remain.
	/// </summary>
	private object GetObject(string path)
	{
		string[] parts = path.Split('>');
		XMLNode node = this;
		XMLNodeList nodeList = null;
		bool expectIndex = false;
		object current = null;
		for (int i = 0; i < parts.Length; i++)
		{
			if (expectIndex)
			{
				current = node;
				node = nodeList[UnityBuiltins.parseInt(parts[i])] as XMLNode;
				expectIndex = false;
				continue;
			}
			current = node[parts[i]];
			if (current is UnityScript.Lang.Array)
			{
				nodeList = current as XMLNodeList;
				expectIndex = true;
				continue;
			}
			return current;
		}
		if (expectIndex)
		{
			return nodeList;
		}
		return node;
	}
}
