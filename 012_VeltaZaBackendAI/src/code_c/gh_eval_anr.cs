using VeltaZa.Backend.AI;

internal class CpuExecutionDevice : ExecutionDevice<VeltaZa.Backend.AI.CpuExecutionDeviceInfo>
{
	public CpuExecutionDevice(gh_eval_anp source, CpuExecutionDeviceInfo deviceInfo)
		: base(source, deviceInfo)
	{
	}
}
