using VeltaZa.AI.ImageRecognition.Predictor.API.V2;
using VeltaZa.AI;
using VeltaZa.AI.Predictor;
using VeltaZa.Backend.AI;
using VeltaZa.Backend.AI.Windows;

/// <summary>
/// The pooled image taggers of the installed predictor extensions (for <see cref="ImageRecognitionPredictorHost"/>): they
/// run on the GPU the AI setting names (DirectML, Windows only), else on the CPU.
/// </summary>
internal class gh_eval_un : gh_eval_biw<IImagePredictorProvider, IImageTagPredictor, ImageRecognitionPredictorOptions>
{
    private readonly IAiSettingRepository _settingRepository;

    public gh_eval_un(IEnumerable<IImagePredictorProvider> providers, IAiSettingRepository settingRepository)
        : base(providers)
    {
        _settingRepository = settingRepository;
    }

    protected override ImageRecognitionPredictorOptions? CreateOptions()
    {
        GpuSetting? gpu = _settingRepository.Get<AISetting>().Gpu;
        if (gpu is not { Enabled: true } || !OperatingSystem.IsWindows())
        {
            return null;
        }

        var gpuInfo = gpu.DeviceId is { } deviceId ? GpuDeviceQuery.TryGetDevice(deviceId) : GpuDeviceQuery.TryGetBestDevice();
        return gpuInfo == null ? null : new ImageRecognitionPredictorOptions(gpuInfo);
    }
}
