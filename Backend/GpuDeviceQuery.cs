/*
 * Wraps the Windows GPU device utilities and copies each returned device's id and dedicated video
 * memory into GpuInfo objects. Every query is static and marked as supported only on Windows 8.1
 * and later, so callers need a matching platform check to satisfy analyzers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal class GpuDeviceQuery {
    [System.Runtime.Versioning.SupportedOSPlatform("windows8.1")]
    public static List<VeltaZa.AI.GpuInfo> GetAvailableDevices(out List<Exception> exceptions) {
        // Exceptions reported by the underlying call are handed back unchanged.
        return VeltaZa.AI.WindowsGpuDeviceUtils.GetDevices(out exceptions)
            .Select(a =>
                new VeltaZa.AI.GpuInfo(a.DeviceId, a.DedicatedVideoMemory)
            ).ToList();
    }

    [System.Runtime.Versioning.SupportedOSPlatform("windows8.1")]
    public static VeltaZa.AI.GpuInfo? TryGetDevice(int deviceId) {
        // A null result from the utilities passes through as null.
        if (VeltaZa.AI.WindowsGpuDeviceUtils.GetSpecifiedDevice(deviceId) is not { } found)
            return null;
        return new VeltaZa.AI.GpuInfo(found.DeviceId, found.DedicatedVideoMemory);
    }

    [System.Runtime.Versioning.SupportedOSPlatform("windows8.1")]
    public static VeltaZa.AI.GpuInfo? TryGetBestDevice() {
        if (VeltaZa.AI.WindowsGpuDeviceUtils.GetBestDevice() is not { } best)
            return null;

        return new VeltaZa.AI.GpuInfo(
            best.DeviceId,
            best.DedicatedVideoMemory
        );
    }

    public GpuDeviceQuery() {
    }
}
