using UnityEngine;

/// <summary>
/// The game's logger. Every line goes to the engine's console through Debug, tagged with its
/// level; warnings go out as console warnings, errors and critical lines as console errors.
/// </summary>
public static class ZENTATROLogger
{
    /// <summary>
    /// From the finest detail up to the failures.
    /// </summary>
    public enum LEVEL
    {
        TRACE,
        DEBUG,
        DEV,
        LOG,
        NORMAL,
        INFO,
        DISPLAY,
        HIGH,
        RELEASE,
        WARNING,
        ERROR,
        CRITICAL
    }

    public static void Log(string message)
    {
        Log(message, null, LEVEL.NORMAL);
    }

    public static void Log(string message, LEVEL level)
    {
        Log(message, null, level);
    }

    /// <summary>
    /// context names the object the line is about. callerDepth above 0 puts the method that many
    /// frames up from here in front of the line: 1 is the method that called Log.
    /// </summary>
    public static void Log(string message, Object context, LEVEL level, int callerDepth = 0)
    {
        string line = "[" + level.ToString() + "] ";
        if (callerDepth > 0)
        {
            System.Reflection.MethodBase caller = new System.Diagnostics.StackFrame(callerDepth, false).GetMethod();
            if (caller != null && caller.DeclaringType != null)
            {
                line += caller.DeclaringType.Name + "." + caller.Name + ": ";
            }
        }
        line += message;
        if (context != null)
        {
            line += " (" + context.name + ")";
        }

        if (level == LEVEL.WARNING)
        {
            Debug.LogWarning(line);
        }
        else if (level >= LEVEL.ERROR)
        {
            Debug.LogError(line);
        }
        else
        {
            Debug.Log(line);
        }
    }
}
