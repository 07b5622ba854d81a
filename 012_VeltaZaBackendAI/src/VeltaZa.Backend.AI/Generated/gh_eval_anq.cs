using VeltaZa.Backend.AI;

internal class GpuExecutionDevice : ExecutionDevice<GpuExecutionDeviceInfo> {
    public GpuExecutionDevice(DeviceAvailability availability, GpuExecutionDeviceInfo info) : base(availability, info) {
    }

    public int DeviceId => base.Instance.Hardware.DeviceId;
}
