/*
 * Wraps Unity's Debug logging with fixed prefixes, building each message in one StringBuilder that
 * all of its methods share.
 */
using System.Text;
using UnityEngine;

public static class AppDebug
{
    /// <summary>
    /// Every method sets Length to 0 before appending, so no text from the previous message is
    /// carried into the next one.
    /// </summary>
    static StringBuilder sb = new StringBuilder();

    public static void Log(string log)
    {
        sb.Length = 0;
        sb.Append("Log: " + log);
        Debug.Log(sb.ToString());
    }

    public static void LogWarning(string log)
    {
        sb.Length = 0;
        sb.Append("Warning: " + log);
        Debug.LogWarning(sb.ToString());
    }

    public static void LogError(string log)
    {
        sb.Length = 0;
        sb.Append("Error: " + log);
        Debug.LogError(sb.ToString());
    }

    public static void LogDoneCall(string funcName)
    {
        sb.Length = 0;
        sb.Append("Done Call: ");
        sb.Append(funcName);
        Debug.Log(sb.ToString());
    }

    /// <summary>
    /// For funcName "Save" and error "timeout" the logged text is "Error Call: Save &gt; timeout".
    /// </summary>
    public static void LogErrorCall(string funcName, string error)
    {
        sb.Length = 0;
        sb.Append("Error Call: ");
        sb.Append(funcName);
        sb.Append(" > ");
        sb.Append(error);
        Debug.LogError(sb.ToString());
    }
}
