using VeltaZa.AI;
using VeltaZa.Backend.AI.Windows;

namespace VeltaZa.Backend.AI;

/// <summary>
/// The GPU the AI setting names (DirectML, Windows only; its best one when the setting names none); none when the setting
/// leaves the GPU off or elsewhere than on Windows (the predictors run on the CPU).
/// </summary>
internal class AiSettingGpuInfoProvider(IAiSettingRepository settingRepository) : IGpuInfoProvider
{
    public GpuInfo? GetGpuInfo()
    {
        GpuSetting? gpu = settingRepository.Get<AISetting>().Gpu;
        if (gpu is not { Enabled: true } || !OperatingSystem.IsWindows())
        {
            return null;
        }

        return gpu.DeviceId is { } deviceId ? GpuDeviceQuery.TryGetDevice(deviceId) : GpuDeviceQuery.TryGetBestDevice();
    }
}
