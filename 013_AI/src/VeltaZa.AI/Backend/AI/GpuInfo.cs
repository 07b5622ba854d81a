using System;

namespace VeltaZa.AI;

/// <summary>
/// A GPU: its device id and dedicated video memory (moved out of <c>WindowsGpuDeviceUtils</c>, where it was nested:
/// its callers name it <c>VeltaZa.AI.GpuInfo</c>).
/// </summary>
public class GpuInfo : IEquatable<GpuInfo>
{
    public int DeviceId { get; init; }
    public ulong DedicatedVideoMemory { get; init; }

    /// <inheritdoc />
    public override string ToString()
    {
        return $"deviceId:{DeviceId}, DedicatedVideoMemory:{DedicatedVideoMemory}";
    }

    /// <inheritdoc />
    public bool Equals(GpuInfo? other)
    {
        if (other == null) return false;
        if (ReferenceEquals(this, other)) return true;

        return DeviceId == other.DeviceId && DedicatedVideoMemory == other.DedicatedVideoMemory;
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        if (obj == null) return false;
        if (ReferenceEquals(this, obj)) return true;
        if (obj.GetType() != GetType()) return false;

        return Equals((GpuInfo)obj);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        return HashCode.Combine(DeviceId, DedicatedVideoMemory);
    }
}
