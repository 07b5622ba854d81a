/*
 * Execution device info for a CPU, fixing the type to Cpu around the given CpuInfo.
 */
namespace VeltaZa.Backend.AI;

class CpuExecutionDeviceInfo: ExecutionDeviceInfo<CpuInfo>
{
    public CpuExecutionDeviceInfo(CpuInfo cpuInfo) : base(ExecutionDeviceType.Cpu, cpuInfo)
    {
    }
}
