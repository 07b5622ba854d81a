internal class GpuAllocationResult {
    private readonly gh_eval_anr _provider;
    private readonly GpuExecutionDevice[] _provenReadyDevice;
    private readonly GpuExecutionDevice _allocated;
    private readonly gh_eval_ans _result;

    public GpuAllocationResult(
        gh_eval_anr provider,
        GpuExecutionDevice allocated,
        gh_eval_ans result,
        GpuExecutionDevice[] provenReadyDevice
    ) {
        Provider = provider;
        Allocated = allocated;
        Result = result;
        ProvenReadyDevices = provenReadyDevice;
    }

    public gh_eval_anr Provider {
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

    public gh_eval_ans Result {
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

        if (Allocated.Instance.Hardware.DeviceId != id)
            return null;

        return Allocated;
    }
}
