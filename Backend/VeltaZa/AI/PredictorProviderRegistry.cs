using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using VeltaZa.AI.Predictor;
using VeltaZa.AI.Predictor.API;

namespace VeltaZa.AI;

/// <summary>
/// The installed predictor providers of one kind, run with the options made for the GPU the <see cref="IGpuInfoProvider"/>
/// names (none: the CPU): their models (<see cref="GetPredictors"/>), a model's predictor, and the default model's.
/// </summary>
internal abstract class PredictorProviderRegistry<TProvider, TPredictor, TOptions> : PredictorProviderRegistryBase<TProvider, TPredictor, TOptions>
    where TProvider : IPredictorProvider<TProvider, TPredictor, TOptions>
    where TOptions : PredictorOptionsBase
    where TPredictor : class
{
    private readonly IGpuInfoProvider _gpuInfoProvider;

    protected PredictorProviderRegistry(TProvider[] predictorProviders, IGpuInfoProvider gpuInfoProvider)
        : base(predictorProviders)
    {
        _gpuInfoProvider = gpuInfoProvider;
    }

    /// <summary>The model used when none is asked for.</summary>
    protected abstract PredictorModelReference DefaultModel { get; }

    protected abstract TOptions? CreateOptions(GpuInfo? gpuInfo);

    protected sealed override TOptions? CreateOptions()
    {
        return CreateOptions(_gpuInfoProvider.GetGpuInfo());
    }

    public IEnumerable<PredictorInfo> GetPredictors()
    {
        return GetProviders()
            .SelectMany(provider =>
            {
                var extensionName = GetExtensionName(provider);
                return provider.GetDefinitions().Select(def => new PredictorInfo(extensionName, extensionName,
                    def.ModelName, def.DisplayName ?? def.ModelName.Name, def.Description, def.HelpLink));
            })
            .ToList();
    }

    /// <summary>The predictor of the model <paramref name="modelName"/>; none when no provider has that model.</summary>
    public TPredictor? GetPredictor(string modelName)
    {
        var provider = GetProviders().FirstOrDefault(item => item.GetDefinitions().Any(def => def.ModelName.Name == modelName));
        if (provider == null)
        {
            return null;
        }

        GetOptionsVersion();
        return provider.CreatePredictor(modelName);
    }

    /// <summary>The predictor of <see cref="DefaultModel"/>, else of the first model there is.</summary>
    public TPredictor? GetDefaultPredictor()
    {
        var predictors = GetPredictors().ToList();
        var current = predictors.FirstOrDefault(info => info.ExtensionName == DefaultModel.Extension && info.Name == DefaultModel.Model)
                      ?? predictors.FirstOrDefault();
        return current == null ? null : GetPredictor(current.Name);
    }

    /// <summary>An extension's name: its folder's (the provider's directory is <c>Extensions/&lt;name&gt;/backend</c>).</summary>
    internal static string GetExtensionName(TProvider provider)
    {
        var directory = provider.GetType().GetProperty("ExtensionDirectory")?.GetValue(provider) as string;
        if (string.IsNullOrEmpty(directory))
        {
            return provider.GetType().Assembly.GetName().Name!;
        }

        return Path.GetFileName(Path.GetDirectoryName(Path.TrimEndingDirectorySeparator(directory)))!;
    }
}
