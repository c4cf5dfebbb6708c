// Stand-in for the PlayerPrefsX array-prefs helper: a string array kept in one PlayerPrefs
// string, each item as its length, a colon and its text.
using System.Collections.Generic;
using UnityEngine;

public class PlayerPrefsX
{
	public static void SetStringArray(string key, string[] stringArray) {
		string stored = "";
		foreach (string item in stringArray) stored += item.Length + ":" + item;
		PlayerPrefs.SetString(key, stored);
	}

	// An empty array when the key is unset.
	public static string[] GetStringArray(string key) {
		string stored = PlayerPrefs.GetString(key);
		List<string> items = new List<string>();
		for (int at = 0; at < stored.Length;) {
			int colon = stored.IndexOf(':', at);
			int length = int.Parse(stored.Substring(at, colon - at));
			items.Add(stored.Substring(colon + 1, length));
			at = colon + 1 + length;
		}
		return items.ToArray();
	}
}
