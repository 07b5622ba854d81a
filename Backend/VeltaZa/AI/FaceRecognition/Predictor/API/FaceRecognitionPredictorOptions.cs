/*
 * Options that count as equal when their Gpu values are equal, which lets Rebuild skip rebuilding
 * for the same GPU.
 */
using System.Reflection;
using VeltaZa.AI.Predictor.API;

namespace VeltaZa.AI.FaceRecognition.Predictor.API;

/// <summary>
/// Face recognition predictor options.
/// </summary>
[Obfuscation(Exclude = true, ApplyToMembers = true)]
public class FaceRecognitionPredictorOptions(GpuInfo? gpu) : PredictorOptionsBase(gpu), IEquatable<FaceRecognitionPredictorOptions>
{
    public bool Equals(FaceRecognitionPredictorOptions? other)
    {
        if (other is null) return false;
        if (ReferenceEquals(this, other)) return true;
        return Equals(Gpu, other.Gpu);
    }

    public override bool Equals(object? obj)
    {
        return obj is FaceRecognitionPredictorOptions r && Equals(r);
    }

    /// <summary>
    /// A null Gpu hashes to 0, matching Equals, where two null Gpu values compare equal.
    /// </summary>
    public override int GetHashCode() => Gpu?.GetHashCode() ?? 0;
}
