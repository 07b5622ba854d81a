using System.Reflection;
using VeltaZa.AI.Predictor.API;

namespace VeltaZa.AI.ImageRecognition.Predictor.API.V2;

/// <summary>
/// Image recognition predictor options: the GPU the predictors run on (none: the CPU).
/// </summary>
[Obfuscation(Exclude = true, ApplyToMembers = true)]
public class ImageRecognitionPredictorOptions(GpuInfo? gpu) : PredictorOptionsBase(gpu), IEquatable<ImageRecognitionPredictorOptions>
{
    public bool Equals(ImageRecognitionPredictorOptions? other)
    {
        if (other is null) return false;
        if (ReferenceEquals(this, other)) return true;
        return Equals(Gpu, other.Gpu);
    }

    public override bool Equals(object? obj)
    {
        return obj is ImageRecognitionPredictorOptions r && Equals(r);
    }

    public override int GetHashCode() => Gpu?.GetHashCode() ?? 0;
}
