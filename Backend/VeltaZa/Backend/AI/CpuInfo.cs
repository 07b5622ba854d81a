namespace VeltaZa.Backend.AI;

public class CpuInfo
{
    public CpuInfo(int processorCount)
    {
        ProcessorCount = processorCount;
    }

    public int ProcessorCount { get; init; }
}
