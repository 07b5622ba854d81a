using System;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
///     Times the file system stores in UTC.
/// </summary>
internal static class DateTimeV
{
    /// <summary>The smallest time, in UTC ("not changed yet").</summary>
    public static readonly DateTime MinUtc = DateTime.SpecifyKind(DateTime.MinValue, DateTimeKind.Utc);
}
