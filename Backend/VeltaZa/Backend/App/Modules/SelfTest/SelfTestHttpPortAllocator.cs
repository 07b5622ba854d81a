/*
 * Hands out self-test port numbers from one shared counter under a lock. A candidate is skipped if
 * it or the next port already has an active TCP listener.
 */
using System.Linq;
using System.Net.NetworkInformation;

namespace VeltaZa.Backend.App.Modules.SelfTest;

internal static class SelfTestHttpPortAllocator
{
    private static readonly object Gate = new();
    private static int _nextPort = 6600;

    public static int GetNextPort()
    {
        lock (Gate)
        {
            // Gives up after 200 tries. Each try moves the counter by 10, so from 6600 the
            // candidates are 6600, 6610, 6620 and so on.
            for (var attempt = 0; attempt < 200; attempt++)
            {
                var candidate = _nextPort;
                _nextPort += 10;
                var activeListeners = IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners();
                var isFree = activeListeners.All(endpoint =>
                    endpoint.Port != candidate && endpoint.Port != candidate + 1);
                if (isFree)
                {
                    return candidate;
                }
            }
        }

        // Reached only after all 200 candidates were busy, and the counter stays advanced past
        // them.
        throw new InvalidOperationException("Could not allocate a free self-test port.");
    }
}
