internal static partial class UtcClock
{
    public static DateTime eval_b() => DateTime.UtcNow;

    public static DateTimeOffset GetAccurateDateTimeOffset() => DateTimeOffset.UtcNow;
}
