/*
 * A CPU execution device that hands its availability source and CPU device info to the generic
 * base.
 */
using VeltaZa.Backend.AI;

internal class CpuExecutionDevice : ExecutionDevice<VeltaZa.Backend.AI.CpuExecutionDeviceInfo>
{
	public CpuExecutionDevice(DeviceAvailability source, CpuExecutionDeviceInfo deviceInfo)
		: base(source, deviceInfo)
	{
	}
}
