/*
 * Records either when a device last failed or the exception it failed with; each constructor sets
 * only one.
 */
using System;

internal class DeviceAvailability {
    public readonly long LastFailed;
    public readonly Exception LastException;

    public DeviceAvailability(long lastFailed = 0) {
        LastFailed = lastFailed;
    }

    public DeviceAvailability(Exception lastException) {
        LastException = lastException;
    }
}
