/*
 * Specializes the execution device for GPUs, adding an optional evaluation result and a shortcut
 * to the hardware device id.
 */
using VeltaZa.Backend.AI;

internal class GpuExecutionDevice : ExecutionDevice<GpuExecutionDeviceInfo> {
    public GpuExecutionDevice(DeviceAvailability availability, GpuExecutionDeviceInfo info, EvalResult? testResult = null) : base(availability, info) {
        TestResult = testResult;
    }

    public EvalResult? TestResult { get; }

    public int DeviceId => base.Instance.Hardware.DeviceId;
}
