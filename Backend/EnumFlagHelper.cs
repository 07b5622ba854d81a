using System;

/// <summary>
/// Flag checks of enums (EnumFlagHelper).
/// </summary>
internal static class EnumFlagHelper
{
    /// <summary>Whether the value holds the flags.</summary>
    public static bool a<T>(T value, T flags) where T : struct, Enum
    {
        return value.HasFlag(flags);
    }
}
