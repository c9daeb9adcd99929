// Stand-in for the Bugly crash reporter (BuglyAgent, LogSeverity): it reports nothing. A registered log
// callback is kept and gets what the engine's Debug logs, as Bugly hands Unity's logs to it.
using System;
using UnityEngine;

public enum LogSeverity { LogError }

public static class BuglyAgent
{
    public delegate void LogCallbackDelegate(string condition, string stackTrace, LogType type);

    static LogCallbackDelegate s_callback;
    static bool s_inCallback;

    public static void PrintLog(LogSeverity level, string format, params object[] args) { }

    public static void RegisterLogCallback(LogCallbackDelegate handler)
    {
        if (handler == null) return;
        if (s_callback == null) Application.logMessageReceived += OnLog;
        s_callback += handler;
    }

    public static void UnregisterLogCallback(LogCallbackDelegate handler)
    {
        if (handler == null || s_callback == null) return;
        s_callback -= handler;
        if (s_callback == null) Application.logMessageReceived -= OnLog;
    }

    /// <summary>What the callback itself logs is not handed back to it.</summary>
    static void OnLog(string condition, string stackTrace, LogType type)
    {
        if (s_inCallback || s_callback == null) return;
        s_inCallback = true;
        try
        {
            s_callback(condition, stackTrace, type);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
        finally
        {
            s_inCallback = false;
        }
    }
}
