using System;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
///     Checks of the times an entity is given before it is stored.
/// </summary>
internal static class DateTimeVExtensions
{
    /// <summary>The time in UTC; a default (unset) time is an error.</summary>
    public static DateTime NotDefaultOrThrow(this DateTime value, string name)
    {
        return DateTimeCheck.Require(value, name).ToUniversalTime();
    }

    /// <summary>The time in UTC; a default (unset) time becomes <see cref="DateTimeV.MinUtc"/>.</summary>
    public static DateTime EnsureValid(this DateTime value, string name)
    {
        if (value == default)
        {
            return DateTimeV.MinUtc;
        }
        return value.Kind == DateTimeKind.Unspecified ? DateTime.SpecifyKind(value, DateTimeKind.Utc) : value.ToUniversalTime();
    }
}
