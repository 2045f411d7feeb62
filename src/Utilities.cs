using System;
using System.Globalization;
using System.Xml;
using UnityEngine;

public static class Utilities
{
	public static XmlNode GetNode (this XmlNode node, string name)
	{
		return node == null ? null : node.SelectSingleNode ("descendant::" + name);
	}

	public static string GetNodeText (this XmlNode node, string name)
	{
		XmlNode n = GetNode (node, name);
		return n == null ? null : n.InnerText;
	}

	public static XmlNodeList GetNodeList (XmlNode node, string name)
	{
		return node == null ? new XmlDocument ().ChildNodes : node.SelectNodes ("descendant::" + name);
	}

	public static DateTime ParseDateTime (string s, string format)
	{
		return DateTime.ParseExact (s, format, CultureInfo.InvariantCulture);
	}

	// > 0 when a is later than b; a value that is not a date counts as the earliest.
	public static int CompateDateTime (string a, string b)
	{
		DateTime x, y;
		DateTime.TryParse (a, CultureInfo.InvariantCulture, DateTimeStyles.None, out x);
		DateTime.TryParse (b, CultureInfo.InvariantCulture, DateTimeStyles.None, out y);
		return DateTime.Compare (x, y);
	}

	public static bool IsLuckyEnough (float probability)
	{
		return UnityEngine.Random.Range (0f, 1f) < probability;
	}

	public static string floatToPercent (float love)
	{
		return love.ToString ("F1") + "%";
	}

	public static string getPersitentPath ()
	{
		return "file://" + Application.persistentDataPath;
	}

	// Emoji: surrogate pairs, arrows to dingbats and symbols, carrier emoji in the private use area, variation selectors, joiner, keycap.
	public static bool CheckTextContaintEmoticon (string s)
	{
		foreach (char c in s)
			if (char.IsSurrogate (c) || (c >= '\u2190' && c <= '\u2BFF') || (c >= '\uE000' && c <= '\uF8FF') || (c >= '\uFE00' && c <= '\uFE0F') || c == '\u200D' || c == '\u20E3')
				return true;
		return false;
	}

	public static bool CheckTextIsAlphaNumeric (string s)
	{
		foreach (char c in s)
			if (c > 'z' || !char.IsLetterOrDigit (c))
				return false;
		return true;
	}
}
