/*
 * Holds settings for a paired ONNX face detector and recognizer: a wrapper fixes a model directory
 * and name to a provider manifest, which carries optional descriptive text plus required detector
 * and recognizer settings. Both model classes inherit shared input settings from an abstract base,
 * and every default comes from a property initializer.
 */
using Microsoft.ML.OnnxRuntime.Tensors;

namespace VeltaZa.AI.FaceRecognition.OnnxRuntime;

/// <summary>The curated provider-owned manifest. It carries Microsoft ONNX Runtime's exact model vocabulary
/// while deriving its stable identity authority from the model directory and assigned model name.</summary>
internal sealed class OnnxFaceModelManifest
{
    /// <summary>
    /// Required init-only members must be set in the object initializer and cannot change
    /// afterwards.
    /// </summary>
    public required string ModelDirectory { get; init; }
    public required string ModelName { get; init; }
    public required OnnxFaceProviderManifest Manifest { get; init; }
}

internal sealed class OnnxFaceProviderManifest
{
    public string? DisplayName { get; set; }
    public string? Description { get; set; }
    public string? HelpLink { get; set; }
    /// <summary>
    /// Required but settable, so a manifest cannot be built without both models, yet either may be
    /// replaced later.
    /// </summary>
    public required OnnxDetectorModel Detector { get; set; }
    public required OnnxRecognizerModel Recognizer { get; set; }
}

internal sealed class OnnxDetectorModel : OnnxModel
{
    public string FileName { get; set; } = "detector.onnx";
    public OnnxModelArchitecture Architecture { get; set; }
    public string? BoxesOutputName { get; set; }
    public string? ScoresOutputName { get; set; }
    public string? LandmarksOutputName { get; set; }
    public int ScoreIndex { get; set; }
    public float ScoreThreshold { get; set; } = 0.55f;
    public float NmsThreshold { get; set; } = 0.4f;
    /// <summary>Padding fraction applied around the detected box before cropping for the recognizer.</summary>
    public float CropPaddingRatio { get; set; } = 0.20f;
    public OnnxBoxFormat BoxFormat { get; set; }
    /// <summary>
    /// The detector defaults to letterboxing, while the recognizer's flag defaults to false.
    /// </summary>
    public bool Letterbox { get; set; } = true;
    public int[]? Strides { get; set; }
    public int AnchorsPerLocation { get; set; } = 1;
}

internal abstract class OnnxModel
{
    public string? InputName { get; set; }
    /// <summary>
    /// Width and height both default to 112 unless the manifest sets them.
    /// </summary>
    public int Width { get; set; } = 112;
    public int Height { get; set; } = 112;
    public OnnxTensorLayout Layout { get; set; }
    public OnnxChannelOrder ChannelOrder { get; set; }
    public OnnxNormalization Normalization { get; set; }
    public float[]? Mean { get; set; }
    public float[]? Std { get; set; }
}

internal sealed class OnnxRecognizerModel : OnnxModel
{
    public string FileName { get; set; } = "recognizer.onnx";
    public string? OutputName { get; set; }
    /// <summary>
    /// Defaults to true, unlike the recognizer's Letterbox flag.
    /// </summary>
    public bool NormalizeOutput { get; set; } = true;
    public bool Letterbox { get; set; }
}
