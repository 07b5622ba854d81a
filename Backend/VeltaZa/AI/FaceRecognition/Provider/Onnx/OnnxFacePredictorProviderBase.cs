using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.Extensions.Logging;
using VeltaZa.AI.FaceRecognition.Predictor.API;
using VeltaZa.AI.Predictor.API;

namespace VeltaZa.AI.FaceRecognition.Provider.Onnx;

/// <summary>
/// Face predictor provider over ONNX model directories: each directory under <c>&lt;extension&gt;/models/</c> with a
/// manifest (<see cref="ManifestFileName" />) is one model, a detector and a recognizer.
/// </summary>
internal abstract class OnnxFacePredictorProviderBase : FacePredictorProviderBase<OnnxFacePredictor>
{
    /// <summary>
    /// The manifest file of a model directory.
    /// </summary>
    public const string ManifestFileName = "manifest.json";

    private static readonly JsonSerializerOptions ManifestJsonOptions = new(JsonSerializerDefaults.Web)
    {
        PropertyNameCaseInsensitive = true,
        ReadCommentHandling = JsonCommentHandling.Skip,
        AllowTrailingCommas = true,
        Converters = { new JsonStringEnumConverter() }
    };

    private readonly string _extensionDirectory;
    private readonly ILogger _logger;

    protected OnnxFacePredictorProviderBase(string extensionDirectory, ILogger logger)
    {
        _extensionDirectory = extensionDirectory;
        _logger = logger;
    }

    public string ExtensionDirectory => _extensionDirectory;

    public string ModelBaseDirectory => Path.Combine(ExtensionDirectory, "models");

    public override IEnumerable<PredictorDef> GetDefinitions()
    {
        foreach (var definition in GetModelDefinitions())
        {
            var manifest = definition.Manifest;
            yield return new PredictorDef(definition.ModelName, manifest.DisplayName ?? definition.ModelName,
                manifest.Description, manifest.HelpLink);
        }
    }

    public override OnnxFacePredictor DoCreatePredictor(ModelName modelName, FaceRecognitionPredictorOptions options)
    {
        var definition = LoadModelDefinition(modelName)
                         ?? throw new FileNotFoundException($"Face model '{modelName}' has no {ManifestFileName} in {ModelBaseDirectory}");
        var predictor = new OnnxFacePredictor(definition, options, _logger);
        predictor.Init();
        return predictor;
    }

    public override IPooledPredictor<IFacePredictor> CreatePooledPredictor(ModelName modelName, OnnxFacePredictor predictor)
    {
        return new PooledOnnxFacePredictor(predictor);
    }

    internal IEnumerable<OnnxFaceModelDefinition> GetModelDefinitions()
    {
        if (!Directory.Exists(ModelBaseDirectory))
        {
            yield break;
        }

        foreach (var directory in Directory.GetDirectories(ModelBaseDirectory).OrderBy(x => x, StringComparer.Ordinal))
        {
            var definition = LoadModelDefinition(Path.GetFileName(directory));
            if (definition != null)
            {
                yield return definition;
            }
        }
    }

    internal OnnxFaceModelDefinition? LoadModelDefinition(string modelName)
    {
        var modelDirectory = Path.Combine(ModelBaseDirectory, modelName);
        var manifestPath = Path.Combine(modelDirectory, ManifestFileName);
        if (!File.Exists(manifestPath))
        {
            return null;
        }

        try
        {
            var manifest = JsonSerializer.Deserialize<OnnxFaceModelManifest>(File.ReadAllText(manifestPath), ManifestJsonOptions);
            if (manifest == null)
            {
                return null;
            }

            return new OnnxFaceModelDefinition
            {
                ModelDirectory = modelDirectory,
                ModelName = modelName,
                Manifest = manifest
            };
        }
        catch (Exception exception) when (exception is JsonException or IOException)
        {
            _logger.LogWarning(exception, "Face model manifest {ManifestPath} could not be read", manifestPath);
            return null;
        }
    }
}
