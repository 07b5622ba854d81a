namespace VeltaZa.Backend.AI;

/// <summary>
/// The CPU and the GPUs of the machine (each tested or not), the GPU to run on (the usable one with the most video
/// memory; none without one) and the best device (that GPU, else the CPU).
/// </summary>
internal class DeviceEvalReport
{
    public DeviceEvalReport(DeviceEvalResult2.Cpu cpu, DeviceEvalResult2.Gpu? gpu, DeviceEvalResult2.Gpu[] gpus)
    {
        Cpu = cpu;
        Gpu = gpu;
        Gpus = gpus;
    }

    public DeviceEvalResult2.Cpu Cpu { get; }

    public DeviceEvalResult2.Gpu? Gpu { get; }

    public DeviceEvalResult2.Gpu[] Gpus { get; }

    public bool BestIsGpu => Gpu != null;
}
