/*
 * Reads the AISetting object from the setting repository and answers GPU questions from its Gpu
 * section; change subscriptions pass straight through to the repository.
 */
using System;
using VeltaZa.Backend.AI;

internal class AiSettingsAccessor : IAISettingProvider {
    private readonly IAiSettingRepository _runtime;

    public AiSettingsAccessor(IAiSettingRepository runtime) {
        _runtime = runtime;
    }

    public bool IsEnabled => GetSetting()?.Gpu?.Enabled ?? false;

    /// <summary>
    /// Returns no id when settings, the Gpu section or its Enabled flag are missing or false.
    /// </summary>
    public int? GetDeviceId() {
        if (GetSetting()?.Gpu is not { Enabled: true } gpu)
            return null;
        return gpu.DeviceId;
    }

    public AISetting GetSetting() {
        return _runtime.Get<AISetting>();
    }

    public IDisposable Subscribe(Action<SettingChange<AISetting>> handler) {
        return _runtime.Subscribe<AISetting>(handler);
    }
}
