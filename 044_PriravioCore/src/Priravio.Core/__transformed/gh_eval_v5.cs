internal static partial class gh_eval_v5
{
    public static DateTime eval_b() => DateTime.UtcNow;

    public static DateTimeOffset GetAccurateDateTimeOffset() => DateTimeOffset.UtcNow;
}
