/*
 * Keeps every setting as a string in one static dictionary. The dictionary is loaded lazily from
 * the file the first time Values is read, or when Load is called. The typed setters and getters
 * work on that dictionary only, and nothing reaches the disk until Flush rewrites the whole file.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

// the game's saved settings, a key and its value a line in persistentDataPath/PlayerPrefs.txt
public static class NcPlayerPrefs
{
	private static Dictionary<string, string> m_Values;

	private static string FilePath
	{
		get { return Application.persistentDataPath + "/PlayerPrefs.txt"; }
	}

	private static Dictionary<string, string> Values
	{
		get
		{
			// Loading lazily lets any Get or Set work even when Load was never called.
			if (m_Values == null)
			{
				Load();
			}
			return m_Values;
		}
	}

	// reads the saved file again
	public static void Load()
	{
		m_Values = new Dictionary<string, string>();
		if (!File.Exists(FilePath))
		{
			return;
		}
		foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
		{
			int tab = line.IndexOf('\t');
			// Lines without a tab, or starting with one, are skipped, and a repeated key keeps its
			// last value.
			if (tab > 0)
			{
				m_Values[line.Substring(0, tab)] = line.Substring(tab + 1).Replace("\\n", "\n").Replace("\\\\", "\\");
			}
		}
	}

	public static void Flush()
	{
		StringBuilder text = new StringBuilder();
		foreach (KeyValuePair<string, string> pair in Values)
		{
			// Each backslash is doubled and each newline is written as backslash-n, so an entry
			// stays on one line. Load applies the two replacements back in reverse order.
			text.Append(pair.Key).Append('\t').Append(pair.Value.Replace("\\", "\\\\").Replace("\n", "\\n")).Append('\n');
		}
		File.WriteAllText(FilePath, text.ToString(), Encoding.UTF8);
	}

	public static void DeleteAll()
	{
		// Clears memory only; the file keeps the old values until the next Flush.
		Values.Clear();
	}

	private static string Get(string key)
	{
		string value;
		return Values.TryGetValue(key, out value) ? value : null;
	}

	public static void SetString(string key, string value) { Values[key] = value ?? string.Empty; }
	public static string GetString(string key) { return GetString(key, string.Empty); }
	public static string GetString(string key, string defaultValue) { return Get(key) ?? defaultValue; }

	public static void SetInt(string key, int value) { Values[key] = value.ToString(); }
	public static int GetInt(string key) { return GetInt(key, 0); }
	public static int GetInt(string key, int defaultValue)
	{
		int value;
		// A missing key gives null, which TryParse rejects, so missing and unparsable values both
		// return the default.
		return int.TryParse(Get(key), out value) ? value : defaultValue;
	}

	public static void SetLong(string key, long value) { Values[key] = value.ToString(); }
	public static long GetLong(string key, long defaultValue)
	{
		long value;
		return long.TryParse(Get(key), out value) ? value : defaultValue;
	}

	/// <summary>
	/// The invariant culture keeps '.' as the decimal mark, so a value saved under one locale
	/// parses under another.
	/// </summary>
	public static void SetFloat(string key, float value) { Values[key] = value.ToString(System.Globalization.CultureInfo.InvariantCulture); }
	public static float GetFloat(string key, float defaultValue)
	{
		float value;
		return float.TryParse(Get(key), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value) ? value : defaultValue;
	}

	public static void SetBool(string key, bool value) { SetInt(key, value ? 1 : 0); }
	/// <summary>
	/// Stored as 1 or 0, and any other nonzero int also reads as true.
	/// </summary>
	public static bool GetBool(string key, bool defaultValue) { return GetInt(key, defaultValue ? 1 : 0) != 0; }
}
