/*
 * An immutable pair of a RAM figure and a CPU count. Default uses 100 for RAM and the current
 * machine's processor count.
 */
namespace Priravio.Core.Diagnostics;

internal struct ApplicationMachineInformation
{
    public static readonly ApplicationMachineInformation Default = new(
        RAM: 100F,
        CPU: Environment.ProcessorCount);

    public ApplicationMachineInformation(float RAM, int CPU)
    {
        this.RAM = RAM;
        this.CPU = CPU;
    }

    public float RAM { get; }

    public int CPU { get; }
}
