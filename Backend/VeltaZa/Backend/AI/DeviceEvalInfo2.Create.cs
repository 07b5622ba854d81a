using System.Linq;

namespace VeltaZa.Backend.AI;

partial class DeviceEvalInfo2
{
    /// <summary>The devices of <paramref name="report"/> as the app services answer them.</summary>
    public static DeviceEvalInfo2 Create(DeviceEvalReport report)
    {
        var cpu = new CpuEvalInfo(report.Cpu.Result,
            new CpuDevice(ExecutionDeviceType.Cpu, report.Cpu.Hardware));
        var gpus = report.Gpus.Select(Create).ToArray();
        var gpu = report.Gpu == null ? null : gpus.First(item => item.Device.Hardware.DeviceId == report.Gpu.DeviceId);
        EvalInfo best = gpu != null ? gpu : cpu;
        return new DeviceEvalInfo2(cpu, gpu, best, gpus);
    }

    private static GpuEvalInfo Create(DeviceEvalResult2.Gpu gpu)
    {
        return new GpuEvalInfo(gpu.Result, new GpuDevice(ExecutionDeviceType.Gpu, gpu.Hardware));
    }
}
