namespace VeltaZa.Backend.AI;

/// <summary>
/// The devices an AI inference can run on, each with the result of its test run (none when it was not tested).
/// </summary>
internal static class DeviceEvalResult2
{
    internal class Cpu
    {
        public Cpu(CpuHardware hardware, EvalResult? result)
        {
            Hardware = hardware;
            Result = result;
        }

        public CpuHardware Hardware { get; }

        public EvalResult? Result { get; }
    }

    internal class Gpu
    {
        public Gpu(GpuHardware hardware, EvalResult? result)
        {
            Hardware = hardware;
            Result = result;
        }

        public int DeviceId => Hardware.DeviceId;

        public GpuHardware Hardware { get; }

        public EvalResult? Result { get; }
    }
}
