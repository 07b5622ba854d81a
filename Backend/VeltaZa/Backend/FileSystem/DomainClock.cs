using System;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// The time of the file system's records (UTC, as the tables keep it).
/// </summary>
internal static class DomainClock
{
    public static DateTime UtcNow() => DateTime.UtcNow;
}
