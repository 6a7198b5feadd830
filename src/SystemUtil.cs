using UnityEngine;
using System.Text.RegularExpressions;

struct SystemUtil
{
	/// <summary>
	/// The Android API level named in the OS string ("Android OS 4.4.2 / API-19 (KOT49H)" gives 19);
	/// int.MaxValue where no level is named, so no API limit applies there.
	/// </summary>
	public static int AndroidAPILevel()
	{
		Match match = Regex.Match(SystemInfo.operatingSystem, @"API-(\d+)");
		return match.Success ? int.Parse(match.Groups[1].Value) : int.MaxValue;
	}
}
