using System;

/// <summary>
/// The clock subscription dates are taken from (UTC, as subscriptions keep their dates).
/// </summary>
internal static class SystemClock
{
    public static DateTime GetNow()
    {
        return DateTime.UtcNow;
    }
}
