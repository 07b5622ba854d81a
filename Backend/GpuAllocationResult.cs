/// <summary>
/// Bundles the outcome of a GPU allocation: the CPU device, the allocated GPU device, the chosen
/// descriptor and the GPU devices proven ready. The lookup methods look only at the allocated
/// device and return null when none was allocated.
/// </summary>
internal class GpuAllocationResult {
    private readonly CpuExecutionDevice _provider;
    private readonly GpuExecutionDevice[] _provenReadyDevice;
    private readonly GpuExecutionDevice _allocated;
    private readonly ExecutionDeviceDescriptor _result;

    public GpuAllocationResult(
        CpuExecutionDevice provider,
        GpuExecutionDevice allocated,
        ExecutionDeviceDescriptor result,
        GpuExecutionDevice[] provenReadyDevice
    ) {
        // Assigns through the init accessors, so an object initializer can still replace these
        // values.
        Provider = provider;
        Allocated = allocated;
        Result = result;
        ProvenReadyDevices = provenReadyDevice;
    }

    public CpuExecutionDevice Provider {
        get => _provider;
        init => _provider = value;
    }

    public GpuExecutionDevice[] ProvenReadyDevices {
        get => _provenReadyDevice;
        init => _provenReadyDevice = value;
    }

    public GpuExecutionDevice Allocated {
        get => _allocated;
        init => _allocated = value;
    }

    public ExecutionDeviceDescriptor Result {
        get => _result;
        init => _result = value;
    }

    public int? GetAllocatedDeviceId() {
        if (Allocated == null)
            return null;
        return Allocated.Instance.Hardware.DeviceId;
    }

    public GpuExecutionDevice? GetAllocatedDeviceInfo() {
        if (Allocated == null)
            return null;
        return Allocated;
    }

    public GpuExecutionDevice? GetDeviceInfoById(int id) {
        if (Allocated == null)
            return null;

        // A different id yields null; ProvenReadyDevices is not searched.
        if (Allocated.Instance.Hardware.DeviceId != id)
            return null;

        return Allocated;
    }
}
