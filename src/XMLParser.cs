using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reads XML text into the XMLNode tree that XMLNode.GetNodeList/GetNode/GetValue walk. Each element
/// is an XMLNode holding "_text" (its trimmed text, "" by default), "@name" for each attribute, and
/// one XMLNodeList per child tag with the children in document order. The returned root holds the
/// top element's list, so a file with a top element doc is read through paths like "doc>0>...".
/// The declaration, comments and doctype are skipped. Quoted attribute values are taken as they
/// are up to the closing quote, so a "&lt;br&gt;" written inside a value stays in the value.
/// </summary>
public class XMLParser
{
	private string text;
	private int pos;

	public virtual XMLNode Parse(string content)
	{
		text = content ?? string.Empty;
		pos = 0;
		XMLNode root = NewNode();
		List<XMLNode> open = new List<XMLNode>();
		open.Add(root);
		while (pos < text.Length)
		{
			XMLNode current = open[open.Count - 1];
			if (text[pos] != '<')
			{
				int end = text.IndexOf('<', pos);
				if (end < 0) end = text.Length;
				current["_text"] = (string)current["_text"] + Decode(text.Substring(pos, end - pos));
				pos = end;
			}
			else if (StartsWith("<!--")) SkipPast("-->");
			else if (StartsWith("<?") || StartsWith("<!")) SkipPast(">");
			else if (StartsWith("</"))
			{
				SkipPast(">");
				// A closing tag ends the innermost open element; the root itself is never closed.
				if (open.Count > 1)
				{
					current["_text"] = ((string)current["_text"]).Trim();
					open.RemoveAt(open.Count - 1);
				}
			}
			else
			{
				pos++;
				XMLNode node = NewNode();
				string name = ReadName();
				XMLNodeList list = current[name] as XMLNodeList;
				if (list == null)
				{
					list = new XMLNodeList();
					current[name] = list;
				}
				list.Push(node);
				if (ReadAttributes(node)) open.Add(node);
			}
		}
		// The root and any element left open at the end still get their text trimmed.
		for (int i = 0; i < open.Count; i++) open[i]["_text"] = ((string)open[i]["_text"]).Trim();
		return root;
	}

	private XMLNode NewNode()
	{
		XMLNode node = new XMLNode();
		node["_text"] = string.Empty;
		return node;
	}

	/// <summary>
	/// Reads attributes up to the end of the start tag. Returns false for a self-closing tag.
	/// </summary>
	private bool ReadAttributes(XMLNode node)
	{
		while (pos < text.Length)
		{
			SkipSpace();
			if (pos >= text.Length) break;
			char c = text[pos];
			if (c == '>') { pos++; return true; }
			if (c == '/')
			{
				SkipPast(">");
				return false;
			}
			string name = ReadName();
			if (name.Length == 0) { pos++; continue; }
			SkipSpace();
			string value = string.Empty;
			if (pos < text.Length && text[pos] == '=')
			{
				pos++;
				SkipSpace();
				if (pos < text.Length && (text[pos] == '"' || text[pos] == '\''))
				{
					char quote = text[pos];
					int end = text.IndexOf(quote, pos + 1);
					if (end < 0) end = text.Length;
					value = text.Substring(pos + 1, end - pos - 1);
					pos = end < text.Length ? end + 1 : end;
				}
				else value = ReadName();
			}
			node["@" + name] = Decode(value);
		}
		return true;
	}

	private string ReadName()
	{
		int start = pos;
		while (pos < text.Length)
		{
			char c = text[pos];
			if (char.IsWhiteSpace(c) || c == '>' || c == '/' || c == '=' || c == '<') break;
			pos++;
		}
		return text.Substring(start, pos - start);
	}

	private void SkipSpace()
	{
		while (pos < text.Length && char.IsWhiteSpace(text[pos])) pos++;
	}

	private bool StartsWith(string value)
	{
		return string.CompareOrdinal(text, pos, value, 0, value.Length) == 0;
	}

	/// <summary>
	/// Moves past the next occurrence of value, or to the end of the text when there is none.
	/// </summary>
	private void SkipPast(string value)
	{
		int end = text.IndexOf(value, pos, System.StringComparison.Ordinal);
		pos = end < 0 ? text.Length : end + value.Length;
	}

	private static string Decode(string value)
	{
		if (value.IndexOf('&') < 0) return value;
		return value.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&quot;", "\"").Replace("&apos;", "'").Replace("&amp;", "&");
	}
}
