using UnityEngine;

struct PrefUtil
{
	/// <summary>
	/// Stores the value and writes the preferences at once.
	/// </summary>
	public static void SetValue(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// The stored value, or an empty string when there is none.
	/// </summary>
	public static string GetString(string key)
	{
		return PlayerPrefs.GetString(key);
	}
}
