using Microsoft.Extensions.Logging;
using Microsoft.ML.OnnxRuntime;
using Microsoft.ML.OnnxRuntime.Tensors;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using VeltaZa.AI.FaceRecognition.Predictor.API;

namespace VeltaZa.AI.FaceRecognition.Provider.Onnx;

/// <summary>
/// Face predictor over one ONNX model directory: the detector finds the faces (generic decoded outputs or SCRFD strides),
/// non-maximum suppression keeps the best of overlapping boxes, and the recognizer turns each face crop into an embedding.
/// </summary>
internal sealed class OnnxFacePredictor : IFacePredictor
{
    private readonly OnnxFaceModelDefinition _definition;
    private readonly FaceRecognitionPredictorOptions _options;
    private readonly ILogger _logger;
    private readonly Lock _initLock = new();
    private InferenceSession? _detector;
    private InferenceSession? _recognizer;

    public OnnxFacePredictor(OnnxFaceModelDefinition definition, FaceRecognitionPredictorOptions options, ILogger logger)
    {
        _definition = definition;
        _options = options;
        _logger = logger;
    }

    public string ModelName => _definition.ModelName;

    public void Init()
    {
        if (_detector != null && _recognizer != null)
        {
            return;
        }

        lock (_initLock)
        {
            var manifest = _definition.Manifest;
            _detector ??= CreateSession(Path.Combine(_definition.ModelDirectory, manifest.Detector.FileName));
            _recognizer ??= CreateSession(Path.Combine(_definition.ModelDirectory, manifest.Recognizer.FileName));
        }
    }

    private InferenceSession CreateSession(string modelPath)
    {
        var sessionOptions = new Microsoft.ML.OnnxRuntime.SessionOptions();
        var gpuDeviceId = _options?.GpuDeviceId;
        if (gpuDeviceId.HasValue && OperatingSystem.IsWindows())
        {
            try
            {
                sessionOptions.EnableMemoryPattern = false;
                sessionOptions.ExecutionMode = ExecutionMode.ORT_SEQUENTIAL;
                sessionOptions.AppendExecutionProvider_DML(gpuDeviceId.Value);
            }
            catch (Exception exception)
            {
                _logger.LogWarning(exception, "DirectML is not available for {ModelPath}, running on the CPU", modelPath);
            }
        }

        return new InferenceSession(modelPath, sessionOptions);
    }

    public FacePredictResult Predict(string imagePath)
    {
        using var image = Image.Load<Rgb24>(imagePath);
        return Predict(image);
    }

    public FacePredictResult Predict(Stream stream)
    {
        using var image = Image.Load<Rgb24>(stream);
        return Predict(image);
    }

    public Task<FacePredictResult> PredictAsync(string imagePath)
    {
        return Task.Run(() => Predict(imagePath));
    }

    public Task<FacePredictResult> PredictAsync(Stream stream)
    {
        return Task.Run(() => Predict(stream));
    }

    internal FacePredictResult Predict(Image<Rgb24> image)
    {
        Init();
        var detections = Detect(image);
        var faces = new List<DetectedFace>(detections.Count);
        foreach (var detection in detections)
        {
            faces.Add(new DetectedFace
            {
                BoundingBox = detection.Box,
                Landmarks = detection.Landmarks ?? [],
                DetectionScore = detection.Score,
                Embedding = Embed(image, detection.Box)
            });
        }

        return new FacePredictResult { Faces = faces, ModelName = _definition.ModelName };
    }

    private List<Detection> Detect(Image<Rgb24> image)
    {
        var manifest = _definition.Manifest.Detector;
        var input = OnnxFaceImageUtility.PrepareTensor(image, manifest, out var plan, manifest.Letterbox);
        var inputName = manifest.InputName ?? _detector!.InputMetadata.Keys.First();
        using var outputs = _detector!.Run([NamedOnnxValue.CreateFromTensor(inputName, input)]);
        var candidates = manifest.Architecture == FaceDetectorArchitecture.Scrfd
            ? DecodeScrfd(outputs, manifest)
            : DecodeGeneric(outputs, manifest);
        return Suppress(candidates, manifest.NmsThreshold)
            .Select(x => x with
            {
                Box = plan.ToOriginal(x.Left, x.Top, x.Right, x.Bottom),
                Landmarks = plan.ToOriginal(x.RawLandmarks)
            })
            .Where(x => x.Box.Width > 0 && x.Box.Height > 0)
            .ToList();
    }

    private static List<Detection> DecodeGeneric(IReadOnlyCollection<DisposableNamedOnnxValue> outputs, OnnxFaceDetectorManifest manifest)
    {
        var values = outputs.ToList();
        var boxes = GetOutput(values, manifest.BoxesOutputName, 0);
        var scores = GetOutput(values, manifest.ScoresOutputName, 1);
        var landmarks = values.Count > 2 || manifest.LandmarksOutputName != null
            ? GetOutput(values, manifest.LandmarksOutputName, 2)
            : null;

        var boxValues = boxes.ToArray();
        var count = boxValues.Length / 4;
        var scoreValues = scores.ToArray();
        var scoreColumns = Math.Max(1, scoreValues.Length / Math.Max(1, count));
        var landmarkValues = landmarks?.ToArray();
        var landmarkColumns = landmarkValues == null || count == 0 ? 0 : landmarkValues.Length / count;

        var result = new List<Detection>();
        for (var i = 0; i < count; i++)
        {
            var score = scoreValues[i * scoreColumns + Math.Min(manifest.ScoreIndex, scoreColumns - 1)];
            if (score < manifest.ScoreThreshold)
            {
                continue;
            }

            float left = boxValues[i * 4], top = boxValues[i * 4 + 1], right = boxValues[i * 4 + 2], bottom = boxValues[i * 4 + 3];
            if (manifest.BoxFormat == FaceBoundingBoxFormat.XYWH)
            {
                right += left;
                bottom += top;
            }

            result.Add(new Detection(left, top, right, bottom, score,
                landmarkColumns > 0 ? landmarkValues!.AsSpan(i * landmarkColumns, landmarkColumns).ToArray() : null));
        }

        return result;
    }

    private static List<Detection> DecodeScrfd(IReadOnlyCollection<DisposableNamedOnnxValue> outputs, OnnxFaceDetectorManifest manifest)
    {
        // SCRFD: per stride a score map, then per stride the box distances, then (optional) per stride the landmark offsets.
        var values = outputs.ToList();
        var strides = manifest.Strides is { Length: > 0 } ? manifest.Strides : [8, 16, 32];
        var strideCount = strides.Length;
        var hasLandmarks = values.Count >= strideCount * 3;
        var anchors = Math.Max(1, manifest.AnchorsPerLocation);
        var result = new List<Detection>();
        for (var s = 0; s < strideCount; s++)
        {
            var stride = strides[s];
            var scores = values[s].AsTensor<float>().ToArray();
            var distances = values[strideCount + s].AsTensor<float>().ToArray();
            var keypoints = hasLandmarks ? values[strideCount * 2 + s].AsTensor<float>().ToArray() : null;
            var featureWidth = (int)Math.Ceiling(manifest.Width / (double)stride);
            for (var index = 0; index < scores.Length; index++)
            {
                var score = scores[index];
                if (score < manifest.ScoreThreshold)
                {
                    continue;
                }

                var location = index / anchors;
                var centerX = (location % featureWidth) * stride;
                var centerY = (location / featureWidth) * stride;
                float[]? landmarks = null;
                if (keypoints != null)
                {
                    landmarks = new float[10];
                    for (var k = 0; k < 5; k++)
                    {
                        landmarks[k * 2] = centerX + keypoints[index * 10 + k * 2] * stride;
                        landmarks[k * 2 + 1] = centerY + keypoints[index * 10 + k * 2 + 1] * stride;
                    }
                }

                result.Add(new Detection(
                    centerX - distances[index * 4] * stride,
                    centerY - distances[index * 4 + 1] * stride,
                    centerX + distances[index * 4 + 2] * stride,
                    centerY + distances[index * 4 + 3] * stride,
                    score,
                    landmarks));
            }
        }

        return result;
    }

    private static Tensor<float> GetOutput(List<DisposableNamedOnnxValue> values, string? name, int index)
    {
        var value = name == null ? values[index] : values.First(x => x.Name == name);
        return value.AsTensor<float>();
    }

    internal static List<Detection> Suppress(List<Detection> candidates, float threshold)
    {
        var kept = new List<Detection>();
        foreach (var candidate in candidates.OrderByDescending(x => x.Score))
        {
            if (kept.All(x => IntersectionOverUnion(x, candidate) <= threshold))
            {
                kept.Add(candidate);
            }
        }

        return kept;
    }

    private static float IntersectionOverUnion(Detection a, Detection b)
    {
        var width = Math.Min(a.Right, b.Right) - Math.Max(a.Left, b.Left);
        var height = Math.Min(a.Bottom, b.Bottom) - Math.Max(a.Top, b.Top);
        if (width <= 0 || height <= 0)
        {
            return 0;
        }

        var intersection = width * height;
        var union = (a.Right - a.Left) * (a.Bottom - a.Top) + (b.Right - b.Left) * (b.Bottom - b.Top) - intersection;
        return union <= 0 ? 0 : intersection / union;
    }

    private float[] Embed(Image<Rgb24> image, FaceBoundingBox box)
    {
        var detector = _definition.Manifest.Detector;
        var manifest = _definition.Manifest.Recognizer;
        using var crop = OnnxFaceImageUtility.CropFace(image, box, detector.CropPaddingRatio);
        var input = OnnxFaceImageUtility.PrepareTensor(crop, manifest, out _, manifest.Letterbox);
        var inputName = manifest.InputName ?? _recognizer!.InputMetadata.Keys.First();
        using var outputs = _recognizer!.Run([NamedOnnxValue.CreateFromTensor(inputName, input)]);
        var output = manifest.OutputName == null ? outputs.First() : outputs.First(x => x.Name == manifest.OutputName);
        var embedding = output.AsTensor<float>().ToArray();
        if (manifest.NormalizeOutput)
        {
            NormalizeL2(embedding);
        }

        return embedding;
    }

    internal static void NormalizeL2(float[] vector)
    {
        var norm = Math.Sqrt(vector.Sum(x => (double)x * x));
        if (norm <= 0)
        {
            return;
        }

        for (var i = 0; i < vector.Length; i++)
        {
            vector[i] = (float)(vector[i] / norm);
        }
    }

    public void Dispose()
    {
        _detector?.Dispose();
        _recognizer?.Dispose();
        _detector = null;
        _recognizer = null;
    }

    internal sealed record Detection(float Left, float Top, float Right, float Bottom, float Score, float[]? RawLandmarks)
    {
        public FaceBoundingBox Box { get; init; } = new();
        public FaceLandmark[]? Landmarks { get; init; }
    }
}
