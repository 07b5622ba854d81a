using System;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// The program's clock for the file system's records (UTC, <see cref="DomainClock"/>).
/// </summary>
internal static class ApplicationContext
{
    public static DateTime Now() => DomainClock.UtcNow();
}
