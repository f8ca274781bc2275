using UnityEngine;
using System.Collections;
using System.IO;

/// <summary>
/// Reads one entry from a localize file (.local) under Application.dataPath/LocalData/.
/// A .local file holds one JSON object whose keys are the entry ids, e.g.
/// {"000001": {"name": "...", "desc": "..."}, ...} for the item, skill, monster, NPC, level,
/// story and mission names, or {"s000000001": "text", ...} for the dialog scripts and titles.
/// </summary>
public static class LocalizeSerializer
{
	public enum DecodeMethods
	{
		Object1Level		// The entry is an object of plain values, one level deep
	}

	// Gives the entry under key as a Hashtable, or null when the file or the entry is missing.
	public static Hashtable loadObjFrom_File(string path, string key, DecodeMethods method)
	{
		Hashtable fileData = loadFile(path);
		if (fileData == null || !fileData.ContainsKey(key))
		{
			return null;
		}

		switch (method)
		{
			case DecodeMethods.Object1Level:
				return fileData[key] as Hashtable;
		}
		return null;
	}

	// Gives the text under key, or an empty string when the file or the entry is missing.
	public static string loadTextFrom_File(string path, string key)
	{
		Hashtable fileData = loadFile(path);
		if (fileData == null || fileData[key] == null)
		{
			return string.Empty;
		}
		return fileData[key].ToString();
	}

	private static Hashtable loadFile(string path)
	{
		if (!File.Exists(path))
		{
			Debug.LogWarning("Not found localize file " + path);
			return null;
		}
		return JSONStream.loadFile(path);
	}
}
