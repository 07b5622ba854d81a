using System.Reflection;

namespace VeltaZa.AI.FaceRecognition.Predictor.API;

/// <summary>
/// Utility class for face recognition operations.
/// </summary>
[Obfuscation(Exclude = true, ApplyToMembers = true)]
public static class FaceUtility
{
    /// <summary>
    /// Whether to use asynchronous operations.
    /// </summary>
    public const bool UseAsync = false;
}
