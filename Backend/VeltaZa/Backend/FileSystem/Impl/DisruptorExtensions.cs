using System;
using Disruptor;
using Disruptor.Dsl;

namespace VeltaZa.Backend.FileSystem.Impl;

internal static class DisruptorExtensions
{
    /// <summary>Claims the next slot of the ring, waiting at most <paramref name="timeout"/>; -1 when none came free.</summary>
    public static long TryNext<T>(Disruptor<T> disruptor, TimeSpan timeout) where T : class
    {
        return VeltaZa.Backend.Utils.DisruptorExtensions.NextWithTimeout(disruptor.RingBuffer, timeout);
    }

    /// <summary>Lets the workers finish what was published and stops them; false when that took longer than <paramref name="timeout"/>.</summary>
    public static bool TryShutdown<T>(Disruptor<T> disruptor, TimeSpan timeout) where T : class
    {
        try
        {
            disruptor.Shutdown(timeout);
            return true;
        }
        catch (TimeoutException)
        {
            disruptor.Halt();
            return false;
        }
    }
}
