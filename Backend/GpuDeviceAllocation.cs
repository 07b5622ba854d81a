/// <summary>
/// Holds a mutable nullable device id, null until assigned.
/// </summary>
internal class GpuDeviceAllocation {
    private int? _allocatedDeviceId;
    public int? AllocatedDeviceId {
        get { return _allocatedDeviceId; }
        set { _allocatedDeviceId = value; }
    }

    public GpuDeviceAllocation() {
    }
}
