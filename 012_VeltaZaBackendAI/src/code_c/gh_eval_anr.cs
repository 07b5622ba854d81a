using VeltaZa.Backend.AI;

internal class CpuExecutionDevice : global::gh_eval_ant<VeltaZa.Backend.AI.CpuExecutionDeviceInfo>
{
	public CpuExecutionDevice(gh_eval_anp source, CpuExecutionDeviceInfo deviceInfo)
		: base(source, deviceInfo)
	{
	}
}
