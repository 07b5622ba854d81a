using System;

/// <summary>
/// Runs a function and answers its default value when it throws.
/// </summary>
internal static class SafeExecutor
{
    public static T TryGet<T>(Func<T> func)
    {
        try
        {
            return func();
        }
        catch (Exception)
        {
            return default;
        }
    }
}
