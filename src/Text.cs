/*
 * Word-wraps text to a character limit after turning <br> tags into line breaks and padding
 * slashes with spaces. When the text has a line break, its first line is set apart as a bold
 * title, wrapped two characters narrower.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

public static class Text
{
	public static string AddLineBreaks(string value, int limit)
	{
		value = value.Replace("<br>", "\n");
		value = value.Replace("<br/>", "\n");
		value = value.Replace("/", " / ");
		// Line breaks become a marker character so that the first line can be split off as the
		// title.
		value = value.Replace("\n", "�");
		string[] parts = value.Split('�');
		string title = string.Empty;
		if (parts.Length > 1)
		{
			title = parts[0];
		}
		// Removes the title and its marker from the body before wrapping; the other markers become
		// line breaks again.
		value = value.Replace(title + "�", string.Empty).Replace("�", "\n");
		if (value.Length <= limit && title.Length == 0)
		{
			return value;
		}
		// Wrapping splits on spaces only, so a line break left inside a word counts toward that
		// line's length and does not reset it.
		string[] words = value.Split(' ');
		UnityScript.Lang.Array lines = new string[1] { string.Empty };
		for (int i = 0; i < words.Length; i++)
		{
			string word = words[i];
			string lastLine = lines[lines.length - 1].ToString();
			string separator = string.Empty;
			if (lastLine.Length != 0)
			{
				separator = " ";
			}
			string candidate = lastLine + separator + word;
			// A word longer than the limit gets a line of its own and is never split.
			if (candidate.Length > limit)
			{
				lines.Push(word);
			}
			else
			{
				lines[lines.length - 1] = candidate;
			}
		}
		string result = string.Empty;
		for (int i = 0; i < lines.length; i++)
		{
			if (i != 0)
			{
				result += "\n";
			}
			result += lines[i].ToString();
		}
		if (title.Length != 0)
		{
			// The title is wrapped by a recursive call, so with limit 20 it wraps at 18.
			result = "<b>" + AddLineBreaks(title, limit - 2) + "</b>\n\n" + result;
		}
		return result;
	}
}
