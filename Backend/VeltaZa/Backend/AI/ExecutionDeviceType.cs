/*
 * Device kinds as distinct single bits in a byte: Cpu 2, Gpu 4, Remote 8; no member uses bit 0.
 */
using VeltaZa.AI;
using VeltaZa.Backend.AI.Windows;

namespace VeltaZa.Backend.AI
{
    public enum ExecutionDeviceType : byte
    {
        Cpu = 0b10,
        Gpu = 0b100,
        Remote = 0b1000,
    }
}
