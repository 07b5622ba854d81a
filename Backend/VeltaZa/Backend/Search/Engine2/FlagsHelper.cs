using System;

namespace VeltaZa.Backend.Search.Engine2;

/// <summary>
/// Tests a flag of a flags enum.
/// </summary>
internal static class FlagsHelper
{
    public static bool Has<T>(T value, T flag) where T : struct, Enum
    {
        return value.HasFlag(flag);
    }
}
