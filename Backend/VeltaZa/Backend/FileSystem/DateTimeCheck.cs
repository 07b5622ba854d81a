using System;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// Checks of the times the file system stores.
/// </summary>
internal static class DateTimeCheck
{
    /// <summary>The time when it is set; a default (unset) time is an error.</summary>
    public static DateTime Require(DateTime value, string name)
    {
        if (value == default)
        {
            throw new ArgumentException($"{name} is not set", name);
        }
        return value;
    }
}
