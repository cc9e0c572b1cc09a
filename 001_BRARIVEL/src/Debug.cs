/*
 * Wraps UnityEngine.Debug so console logging and the assert compile away unless
 * _CS_ENABLE_CONSOLE_LOG_ is defined; the Conditional attribute drops the calls and their argument
 * expressions entirely. Break, DrawLine and GetObjectPath stay active in every build.
 */
using UnityEngine;
using System.Diagnostics;

public static class Debug
{
    /// <summary>
    /// Builds a slash-separated hierarchy path by prepending each ancestor's name: Hand under Body
    /// under Player gives "Player/Body/Hand"; a null object yields an empty string.
    /// </summary>
    public static string GetObjectPath(GameObject obj)
    {
        string path = string.Empty;
        if (null != obj)
        {
            Transform tf = obj.transform.parent;
            while (tf != null)
            {
                path = tf.name + "/" + path;
                tf = tf.parent;
            }
            path += obj.name;
        }
        return path;
    }

    [Conditional("_CS_ENABLE_CONSOLE_LOG_")]
    public static void Log(object msg)
    {
        UnityEngine.Debug.Log(msg);
    }

    [Conditional("_CS_ENABLE_CONSOLE_LOG_")]
    public static void Log(object msg, Object context)
    {
        UnityEngine.Debug.Log(msg, context);
    }

    [Conditional("_CS_ENABLE_CONSOLE_LOG_")]
    public static void LogError(object msg)
    {
        UnityEngine.Debug.LogError(msg);
    }

    [Conditional("_CS_ENABLE_CONSOLE_LOG_")]
    public static void LogError(object msg, Object context)
    {
        UnityEngine.Debug.LogError(msg, context);
    }

    [Conditional("_CS_ENABLE_CONSOLE_LOG_")]
    public static void LogWarning(object msg)
    {
        // Converts to string before passing on, so a null msg throws here.
        UnityEngine.Debug.LogWarning(msg.ToString());
    }

    [Conditional("_CS_ENABLE_CONSOLE_LOG_")]
    public static void LogWarning(object msg, Object context)
    {
        UnityEngine.Debug.LogWarning(msg.ToString(), context);
    }

    [Conditional("_CS_ENABLE_CONSOLE_LOG_")]
    public static void Assert(bool condition)
    {
        if (!condition)
        {
            // Only logs; execution carries on after a failed assertion.
            UnityEngine.Debug.LogError("Assertion failed");
        }
    }

    public static void Break()
    {
        UnityEngine.Debug.Break();
    }

    public static void DrawLine(Vector3 lb, Vector3 lt)
    {
        UnityEngine.Debug.DrawLine(lb, lt);
    }
    public static void DrawLine(Vector3 lb, Vector3 lt, Color col)
    {
        UnityEngine.Debug.DrawLine(lb, lt, col);
    }
    /// <summary>
    /// drt is how many seconds the line stays visible.
    /// </summary>
    public static void DrawLine(Vector3 lb, Vector3 lt, Color col, float drt)
    {
        UnityEngine.Debug.DrawLine(lb, lt, col, drt);
    }
}
