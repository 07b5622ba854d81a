/*
 * Adapts the generic predictor-provider registry to image tagging. It passes the injected
 * providers and GPU info source to the base class, supplies the default model reference, builds
 * options from GPU info, and reshapes the base listing into image-specific info records.
 */
using VeltaZa.AI.ImageRecognition.Predictor.API.V2;

namespace VeltaZa.AI.ImageRecognition;

/// <summary>
/// Registry of the available image-tag predictor providers.
/// </summary>
internal partial class ImageRecognitionPredictorRegistry
    : PredictorProviderRegistry<IImagePredictorProvider, IImageTagPredictor, ImageRecognitionPredictorOptions>
{
    public ImageRecognitionPredictorRegistry(
        IImagePredictorProvider[] predictorProviders,
        IGpuInfoProvider gpuInfoProvider)
        : base(predictorProviders, gpuInfoProvider)
    {
    }

    protected override PredictorModelReference DefaultModel => ImageRecognitionConstants.DefaultModel;

    protected override ImageRecognitionPredictorOptions? CreateOptions(GpuInfo? gpuInfo)
    {
        if (gpuInfo == null)
        {
            return null;
        }

        return new ImageRecognitionPredictorOptions(gpuInfo);
    }

    /// <summary>
    /// Hides rather than overrides the base method, so callers holding a base-typed reference still
    /// get the base records.
    /// </summary>
    public new IEnumerable<ImagePredictorInfo> GetPredictors()
    {
        return base.GetPredictors().Select(predictor => new ImagePredictorInfo(
            predictor.ExtensionName,
            predictor.ExtensionDisplayName,
            predictor.Name,
            predictor.DisplayName,
            predictor.Description,
            predictor.HelpLink));
    }
}
