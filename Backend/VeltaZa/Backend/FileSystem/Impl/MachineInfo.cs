using System;

namespace VeltaZa.Backend.FileSystem.Impl;

/// <summary>This machine.</summary>
internal class MachineInfo
{
    private static readonly MachineInfo Current = new();

    public static MachineInfo Get() => Current;

    public int GetProcessorCount() => Environment.ProcessorCount;
}
