using System;

/// <summary>
/// Shared conversions for data read from configs and saves.
/// </summary>
public static class GlobalHelper
{
    /// <summary>
    /// The enum member named by str (case as written), or defaultValue if there is none.
    /// </summary>
    public static T ConvertStrToEnum<T>(string str, T defaultValue) where T : struct
    {
        T value;
        if (!string.IsNullOrEmpty(str) && Enum.TryParse(str, false, out value) && Enum.IsDefined(typeof(T), value))
        {
            return value;
        }
        return defaultValue;
    }
}
