/*
 * Forwards log, warning and error messages to Unity's Debug, but only when running inside the
 * editor; in a player build each call does nothing.
 */
using UnityEngine;

public class DebugX
{
	public static void Log(object s)
	{
		if (Application.isEditor)
		{
			Debug.Log(s);
		}
	}

	public static void LogWarning(object s)
	{
		if (Application.isEditor)
		{
			Debug.LogWarning(s);
		}
	}

	public static void LogError(object s)
	{
		if (Application.isEditor)
		{
			Debug.LogError(s);
		}
	}
}
