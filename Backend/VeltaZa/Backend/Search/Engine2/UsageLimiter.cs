using System.Threading;

namespace VeltaZa.Backend.Search.Engine2;

/// <summary>
/// Counts the uses of a feature limited during the trial (the search controller's content and keyword searches).
/// </summary>
internal static class UsageLimiter
{
    /// <summary>
    /// Counts one use; true when it goes past the limit.
    /// </summary>
    public static bool Increment(ref int count, int limit)
    {
        return Interlocked.Increment(ref count) > limit;
    }

    public static string GetLimitMessage()
    {
        return "试用版的搜索次数已用完，请订阅后继续使用";
    }
}
