/*
 * Pairs a device availability source with an execution device type; both are set once in the
 * constructor and are exposed read-only.
 */
using VeltaZa.Backend.AI;

internal class ExecutionDeviceDescriptor
{
	private readonly DeviceAvailability _source;

	private readonly ExecutionDeviceType _deviceType;

	public ExecutionDeviceDescriptor(DeviceAvailability source, ExecutionDeviceType deviceType)
	{
		_source = source;
		_deviceType = deviceType;
	}

	public DeviceAvailability Source => _source;

	public ExecutionDeviceType DeviceType => _deviceType;
}
