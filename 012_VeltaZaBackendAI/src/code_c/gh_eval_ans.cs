using VeltaZa.Backend.AI;

internal class ExecutionDeviceDescriptor
{
	private readonly gh_eval_anp _source;

	private readonly ExecutionDeviceType _deviceType;

	public ExecutionDeviceDescriptor(gh_eval_anp source, ExecutionDeviceType deviceType)
	{
		_source = source;
		_deviceType = deviceType;
	}

	public gh_eval_anp Source => _source;

	public ExecutionDeviceType DeviceType => _deviceType;
}
