namespace VeltaZa.AI.FaceRecognition.Provider.Onnx;

/// <summary>
/// Describes a pair of detector and recognizer models stored under one ONNX face directory.
/// </summary>
internal sealed class OnnxFaceModelManifest
{
    /// <summary>
    /// Gets or sets the display name shown in diagnostics and UI.
    /// </summary>
    public string? DisplayName { get; set; }

    /// <summary>
    /// Gets or sets a short human-readable description.
    /// </summary>
    public string? Description { get; set; }

    /// <summary>
    /// Gets or sets a URL to model-specific documentation.
    /// </summary>
    public string? HelpLink { get; set; }

    /// <summary>
    /// Gets or sets the face detector metadata.
    /// </summary>
    public required OnnxFaceDetectorManifest Detector { get; set; }

    /// <summary>
    /// Gets or sets the face recognizer metadata.
    /// </summary>
    public required OnnxFaceRecognizerManifest Recognizer { get; set; }
}

/// <summary>
/// Describes the supported detector architecture inside the ONNX provider.
/// </summary>
internal enum FaceDetectorArchitecture
{
    /// <summary>
    /// A generic decoded detector output.
    /// </summary>
    Generic = 0,

    /// <summary>
    /// SCRFD-style multi-stride detector outputs.
    /// </summary>
    Scrfd = 10
}

/// <summary>
/// Describes bounding-box coordinate ordering.
/// </summary>
internal enum FaceBoundingBoxFormat
{
    /// <summary>
    /// Left, top, right, bottom.
    /// </summary>
    XYXY = 0,

    /// <summary>
    /// Left, top, width, height.
    /// </summary>
    XYWH = 10
}

/// <summary>
/// Describes normalized face-detector metadata.
/// </summary>
internal sealed class OnnxFaceDetectorManifest : OnnxFaceImageModelManifest
{
    /// <summary>
    /// Gets or sets the architecture kind.
    /// </summary>
    public FaceDetectorArchitecture Architecture { get; set; } = FaceDetectorArchitecture.Generic;

    /// <summary>
    /// Gets or sets the detector filename inside the model directory.
    /// </summary>
    public string FileName { get; set; } = "detector.onnx";

    /// <summary>
    /// Gets or sets the bounding-box output name.
    /// </summary>
    public string? BoxesOutputName { get; set; }

    /// <summary>
    /// Gets or sets the score output name.
    /// </summary>
    public string? ScoresOutputName { get; set; }

    /// <summary>
    /// Gets or sets the landmark output name.
    /// </summary>
    public string? LandmarksOutputName { get; set; }

    /// <summary>
    /// Gets or sets the score column to treat as the face probability.
    /// </summary>
    public int ScoreIndex { get; set; } = 0;

    /// <summary>
    /// Gets or sets the default face-probability threshold.
    /// </summary>
    public float ScoreThreshold { get; set; } = 0.55f;

    /// <summary>
    /// Gets or sets the default NMS threshold.
    /// </summary>
    public float NmsThreshold { get; set; } = 0.4f;

    /// <summary>
    /// Gets or sets crop padding ratio used for embedding extraction.
    /// </summary>
    public float CropPaddingRatio { get; set; } = 0.2f;

    /// <summary>
    /// Gets or sets whether generic detector boxes are XYXY or XYWH values.
    /// </summary>
    public FaceBoundingBoxFormat BoxFormat { get; set; } = FaceBoundingBoxFormat.XYXY;

    /// <summary>
    /// Gets or sets whether the detector input is letterboxed rather than stretched.
    /// </summary>
    public bool Letterbox { get; set; } = true;

    /// <summary>
    /// Gets or sets the strides used by SCRFD-style anchor decoding.
    /// </summary>
    public int[]? Strides { get; set; }

    /// <summary>
    /// Gets or sets the number of anchors associated with each feature-map location.
    /// </summary>
    public int AnchorsPerLocation { get; set; } = 1;
}

/// <summary>
/// Describes normalized face-recognizer metadata.
/// </summary>
internal sealed class OnnxFaceRecognizerManifest : OnnxFaceImageModelManifest
{
    /// <summary>
    /// Gets or sets the recognizer filename inside the model directory.
    /// </summary>
    public string FileName { get; set; } = "recognizer.onnx";

    /// <summary>
    /// Gets or sets the recognizer output name.
    /// </summary>
    public string? OutputName { get; set; }

    /// <summary>
    /// Gets or sets whether output embeddings should be L2-normalized before matching.
    /// </summary>
    public bool NormalizeOutput { get; set; } = true;

    /// <summary>
    /// Gets or sets whether the recognizer expects letterboxed input.
    /// </summary>
    public bool Letterbox { get; set; }
}

/// <summary>
/// Shared normalization settings for an image-consuming ONNX face model.
/// </summary>
internal abstract class OnnxFaceImageModelManifest
{
    /// <summary>
    /// Gets or sets the expected input width.
    /// </summary>
    public int Width { get; set; } = 112;

    /// <summary>
    /// Gets or sets the expected input height.
    /// </summary>
    public int Height { get; set; } = 112;

    /// <summary>
    /// Gets or sets the tensor layout.
    /// </summary>
    public FaceTensorLayout Layout { get; set; } = FaceTensorLayout.NCHW;

    /// <summary>
    /// Gets or sets the input channel order.
    /// </summary>
    public FaceChannelOrder ChannelOrder { get; set; } = FaceChannelOrder.RGB;

    /// <summary>
    /// Gets or sets the run-time normalization strategy.
    /// </summary>
    public FaceNormalizationKind Normalization { get; set; } = FaceNormalizationKind.ZeroToOne;

    /// <summary>
    /// Gets or sets explicit input tensor name if the model does not expose a usable default.
    /// </summary>
    public string? InputName { get; set; }

    /// <summary>
    /// Gets or sets optional mean values used by MeanStd normalization.
    /// </summary>
    public float[]? Mean { get; set; }

    /// <summary>
    /// Gets or sets optional standard deviation values used by MeanStd normalization.
    /// </summary>
    public float[]? Std { get; set; }
}

/// <summary>
/// Tensor layout options for image inputs.
/// </summary>
internal enum FaceTensorLayout
{
    /// <summary>
    /// Batch, channel, height, width.
    /// </summary>
    NCHW = 0,

    /// <summary>
    /// Batch, height, width, channel.
    /// </summary>
    NHWC = 10
}

/// <summary>
/// Channel ordering options for image inputs.
/// </summary>
internal enum FaceChannelOrder
{
    /// <summary>
    /// Red, green, blue.
    /// </summary>
    RGB = 0,

    /// <summary>
    /// Blue, green, red.
    /// </summary>
    BGR = 10
}

/// <summary>
/// Normalization strategies supported by the ONNX face adapter.
/// </summary>
internal enum FaceNormalizationKind
{
    /// <summary>
    /// Scales values into the 0..1 range.
    /// </summary>
    ZeroToOne = 0,

    /// <summary>
    /// Scales values into the -1..1 range.
    /// </summary>
    MinusOneToOne = 10,

    /// <summary>
    /// Uses explicit channel mean/std values.
    /// </summary>
    MeanStd = 20
}

/// <summary>
/// Resolved model directory plus its parsed manifest.
/// </summary>
internal sealed class OnnxFaceModelDefinition
{
    /// <summary>
    /// Gets the on-disk model directory.
    /// </summary>
    public required string ModelDirectory { get; init; }

    /// <summary>
    /// Gets the logical model name.
    /// </summary>
    public required string ModelName { get; init; }

    /// <summary>
    /// Gets the parsed manifest.
    /// </summary>
    public required OnnxFaceModelManifest Manifest { get; init; }
}
