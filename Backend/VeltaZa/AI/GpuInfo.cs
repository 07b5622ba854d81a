namespace VeltaZa.AI;

/// <summary>
/// A GPU the AI predictors can run on: its device id (the DXGI adapter index DirectML takes) and its dedicated video memory.
/// </summary>
public record GpuInfo(int DeviceId, ulong DedicatedVideoMemory)
{
    /// <inheritdoc />
    public override string ToString()
    {
        return $"deviceId:{DeviceId}, DedicatedVideoMemory:{DedicatedVideoMemory}";
    }
}
