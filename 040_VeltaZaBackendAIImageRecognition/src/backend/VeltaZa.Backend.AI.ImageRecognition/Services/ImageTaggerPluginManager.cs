using System.Threading;
using VeltaZa.AI.ImageRecognition.Predictor.API.V2;
using VeltaZa.Backend.AI;
using VeltaZa.Backend.AI.Windows;

namespace VeltaZa.AI.ImageRecognition;

/// <summary>
/// The image taggers of the installed predictor extensions: their models (definitions), and a model's predictor. The
/// providers run on the GPU the AI setting names (DirectML, Windows only), else on the CPU; a changed setting rebuilds them.
/// </summary>
internal class ImageTaggerPluginManager : Predictor.IImageTagPredictorManager
{
    private readonly IImagePredictorProvider[] _providers;
    private readonly IAiSettingRepository _settingRepository;
    private readonly Lock _locker = new();
    private bool _initialized;

    public ImageTaggerPluginManager(IEnumerable<IImagePredictorProvider> providers, IAiSettingRepository settingRepository)
    {
        _providers = providers.ToArray();
        _settingRepository = settingRepository;
    }

    public IEnumerable<ImageTaggerDefinition> GetDefinitions()
    {
        return _providers
            .SelectMany(provider =>
            {
                var extensionName = GetExtensionName(provider);
                return provider.GetDefinitions().Select(def => new ImageTaggerDefinition(extensionName, extensionName,
                    def.ModelName, def.DisplayName ?? def.ModelName.Name, def.Description, def.HelpLink));
            })
            .ToList();
    }

    /// <summary>The predictor of the model <paramref name="type"/>; none when no provider has that model.</summary>
    public IImageTagPredictor? GetImageTagPredictor(string type)
    {
        var provider = _providers.FirstOrDefault(item => item.GetDefinitions().Any(def => def.ModelName.Name == type));
        if (provider == null)
        {
            return null;
        }

        return Prepare(provider).CreatePredictor(type);
    }

    public IImageTagPredictor? Load(TagModel modelType)
    {
        return GetImageTagPredictor(modelType.Model);
    }

    /// <summary>The predictor of the default model (<see cref="ImageRecognitionConstants.DefaultModel"/>), else of the first model there is.</summary>
    public IImageTagPredictor? GetCurrentPredict()
    {
        var definitions = GetDefinitions().ToList();
        var current = definitions.FirstOrDefault(def => def.ExtensionName == ImageRecognitionConstants.DefaultModel.Extension
                                                        && def.Name == ImageRecognitionConstants.DefaultModel.Model)
                      ?? definitions.FirstOrDefault();
        return current == null ? null : GetImageTagPredictor(current.Name);
    }

    private IImagePredictorProvider Prepare(IImagePredictorProvider provider)
    {
        var options = CreateOptions(GetGpu());
        lock (_locker)
        {
            if (!_initialized)
            {
                foreach (var each in _providers)
                {
                    each.Init(options);
                }

                _initialized = true;
                return provider;
            }
        }

        return provider.Rebuild(options);
    }

    private static ImageRecognitionPredictorOptions? CreateOptions(GpuInfo? gpuInfo)
    {
        return gpuInfo == null ? null : new ImageRecognitionPredictorOptions(gpuInfo);
    }

    private GpuInfo? GetGpu()
    {
        GpuSetting? gpu = _settingRepository.Get<AISetting>().Gpu;
        if (gpu is not { Enabled: true } || !OperatingSystem.IsWindows())
        {
            return null;
        }

        return gpu.DeviceId is { } deviceId ? GpuDeviceQuery.TryGetDevice(deviceId) : GpuDeviceQuery.TryGetBestDevice();
    }

    /// <summary>An extension's name: its folder's (the provider's directory is <c>Extensions/&lt;name&gt;/backend</c>).</summary>
    private static string GetExtensionName(IImagePredictorProvider provider)
    {
        var directory = provider.GetType().GetProperty(nameof(ImagePredictorProviderBase<IImageTagPredictor>.ExtensionDirectory))
            ?.GetValue(provider) as string;
        if (string.IsNullOrEmpty(directory))
        {
            return provider.GetType().Assembly.GetName().Name!;
        }

        return Path.GetFileName(Path.GetDirectoryName(Path.TrimEndingDirectorySeparator(directory)))!;
    }
}
