using UnityEngine;


/// <summary>
/// Utility class for managing debug log.
/// </summary>
public static class Debugging
{
	/// <summary>
	/// Logs a message in a specific color.
	/// </summary>
	public static void Log(object message, string colorName = "white")
	{
		Debug.Log(string.Format("<color={0}> {1} </color>", colorName, message));
	}

	// Draws a log message in the console.
	public static void Log(object message, Object context, string colorName = "white")
	{
		Debug.Log(string.Format("<color={0}> {1} {2}</color>", colorName, message, context));
	}

	/// <summary>
	/// Logs a warning message.
	/// </summary>
	public static void LogWarning(object message)
	{
		Debug.LogWarning(string.Format("<color=yellow> {0} </color>", message));
	}

	/// <summary>
	/// Draws a warning message in the console.
	/// </summary>
	public static void LogWarning(object message, Object context)
	{
		Debug.LogWarning(string.Format("<color=yellow> {0} {1}</color>", message, context));
	}

	/// <summary>
	/// Logs the error.
	/// </summary>
	public static void LogError(object message)
	{
		Debug.LogError(string.Format("<color=red> {0} </color>", message));
	}

	/// <summary>
	/// Draws an error message in console.
	/// </summary>
	public static void LogError(object message, Object context)
	{
		Debug.LogError(string.Format("<color=red> {0} {1}</color>", message, context));
	}
}
