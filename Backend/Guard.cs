using System;

/// <summary>
/// Argument checks, called as <c>Guard.NotNull(value, "name")</c> or <c>value.NotNull("name")</c>.
/// </summary>
internal static class Guard
{
    /// <summary>
    /// Returns <paramref name="value"/>; throws <see cref="ArgumentNullException"/> when it is null.
    /// </summary>
    public static T NotNull<T>(this T value, string parameterName)
    {
        if (value == null)
        {
            throw new ArgumentNullException(parameterName);
        }

        return value;
    }
}
