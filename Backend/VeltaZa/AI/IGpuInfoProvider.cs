namespace VeltaZa.AI;

/// <summary>
/// The GPU the predictors run on now (none: the CPU).
/// </summary>
internal interface IGpuInfoProvider
{
    GpuInfo? GetGpuInfo();
}
