/*
 * Holds millisecond time limits and a step minimum as constants, plus helpers that test whether an
 * elapsed time has reached a limit and convert milliseconds to seconds. IsExpired asks
 * IsForcedExpiry first, which returns false whatever logger is passed, so the result comes from
 * the comparison alone.
 */
using Microsoft.Extensions.Logging;

namespace VeltaZa.Backend.FileSystem.Infrastructure.GrowthHack
{
    internal static class TimeLimits
    {
        public const bool ForceExpiry = false;

        public const int MaxDurationMs = 100000;

        public const int MinDurationMs = 15000;

        public const int MinStepCount = 10;

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static bool IsForcedExpiry(Microsoft.Extensions.Logging.ILogger logger = null)
        {
            return false;
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static bool IsExpired(long elapsedMs, int limitMs, Microsoft.Extensions.Logging.ILogger logger = null)
        {
            if (IsForcedExpiry(logger))
            {
                return true;
            }

            // Reaching the limit counts as expired: with a limit of 15000, an elapsed 15000
            // returns true and 14999 returns false.
            return elapsedMs >= limitMs;
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static double ToSeconds(long milliseconds)
        {
            // Dividing by a double keeps the fraction, so 1500 ms gives 1.5 rather than 1.
            return milliseconds / 1000d;
        }
    }
}
