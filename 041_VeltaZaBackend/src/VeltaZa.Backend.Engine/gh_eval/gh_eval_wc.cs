using System;

/// <summary>
/// Flag checks of enums (gh_eval_wc).
/// </summary>
internal static class gh_eval_wc
{
    /// <summary>Whether the value holds the flags.</summary>
    public static bool a<T>(T value, T flags) where T : struct, Enum
    {
        return value.HasFlag(flags);
    }
}
