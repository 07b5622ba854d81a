using System;
using VeltaZa.Backend.AI;

internal class AiSettingsAccessor : gh_eval_ann {
    private readonly gh_eval_bga _runtime;

    public AiSettingsAccessor(gh_eval_bga runtime) {
        _runtime = runtime;
    }

    public bool GpuEnabled => GetSettings()?.Gpu?.Enabled ?? false;

    public int? GetSelectedGpuDeviceId() {
        if (GetSettings()?.Gpu is not { Enabled: true } gpu)
            return null;
        return gpu.DeviceId;
    }

    public AISetting GetSettings() {
        return _runtime.pu<AISetting>();
    }

    public IDisposable OnSettingsChanged(Action<gh_eval_bf9<AISetting>> handler) {
        return _runtime.eval_pt<AISetting>(handler);
    }
}
