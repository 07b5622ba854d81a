internal static partial class UtcClock
{
    /// <summary>
    /// Returns current UTC time directly from the system clock.
    /// </summary>
    public static DateTime GetAccurateDateTime() => DateTime.UtcNow;

    public static DateTimeOffset GetAccurateDateTimeOffset() => DateTimeOffset.UtcNow;
}
