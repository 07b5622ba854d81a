using System;

namespace VeltaZa.Backend.Application.Startup;

internal static class NonNullableExtensions
{
    public static T AsNonNullable<T>(this T value) where T : class
    {
        return value ?? throw new InvalidOperationException($"Value of {typeof(T).Name} is null");
    }
}
