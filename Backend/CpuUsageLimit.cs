/// <summary>
/// CPU 使用限制：允许的百分比与处理器数量
/// </summary>
internal readonly struct CpuUsageLimit
{
    public CpuUsageLimit(float percentage, int processorCount)
    {
        Percentage = percentage;
        ProcessorCount = processorCount;
    }

    public float Percentage { get; }

    public int ProcessorCount { get; }

    public int GetProcessorCount() => ProcessorCount;
}
