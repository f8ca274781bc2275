/*
 * Wraps a shared GoogleAnalyticsV4 instance to send events whose label packs key/value pairs.
 */
using UnityEngine;
using System.Text;

public class Analytics
{
	public static bool enable = true;
	public static GoogleAnalyticsV4 main;

	public static bool valid()
	{
		if (main == null) {
			Debug.LogWarning ("GoogleAnalyticsV4 is null");
			return false;
		}
		return true;
	}

	/// <summary>
	/// Pairs data as key:value, e.g. "a","1","b","2" gives "{a:1,b:2}"; an unpaired last key is
	/// dropped after a warning.
	/// </summary>
	public static void sendEvData(string eventCategory, string eventAction, params string[] data)
	{
		StringBuilder evData = new StringBuilder ();
		evData.Append ("{");
		for (int i = 0; i < data.Length; i += 2) {
			if (i + 1 >= data.Length) {
				Debug.LogWarning("data miss mathch");
				break;
			}
			evData.Append(data[i]).Append(":").Append(data[i+1]);
			if (i + 2 < data.Length) {
				evData.Append(",");
			}
		}
		evData.Append ("}");
		main.LogEvent(eventCategory, eventAction, evData.ToString (), 0);
	}
}
