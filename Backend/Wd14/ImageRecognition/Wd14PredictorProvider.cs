using Priravio.Extensions;
using VeltaZa.AI.ImageRecognition.Predictor.API.V2;
using VeltaZa.AI.Predictor.API;

namespace Wd14.ImageRecognition;

/// <summary>
/// The WD14 tagger models of the extension: each folder of <c>&lt;extension&gt;/models/</c> that holds a
/// <c>model.onnx</c> is a model, named by its folder.
/// </summary>
internal class Wd14PredictorProvider : ImagePredictorProviderBase<WdPredictor>
{
    public Wd14PredictorProvider(IExtensionEnvironment<Wd14Extension> extensionEnvironment)
        : base(extensionEnvironment.Directory)
    {
    }

    public override WdPredictor DoCreatePredictor(ModelName modelName, ImageRecognitionPredictorOptions options)
    {
        return new WdPredictor(GetModelDirectory(modelName), options?.GpuDeviceId);
    }

    public override IPooledPredictor<IImageTagPredictor> CreatePooledPredictor(ModelName modelName, WdPredictor predictor)
    {
        return new WdPooledPredictor(predictor);
    }

    public override IEnumerable<PredictorDef> GetDefinitions()
    {
        var modelBaseDirectory = new DirectoryInfo(ModelBaseDirectory);
        if (!modelBaseDirectory.Exists)
        {
            return [];
        }

        return modelBaseDirectory.GetDirectories()
            .Where(directory => File.Exists(Path.Combine(directory.FullName, WdModelUtility.ModelFileName)))
            .OrderBy(directory => directory.Name, StringComparer.OrdinalIgnoreCase)
            .Select(directory => new PredictorDef(directory.Name, directory.Name, "WD14 tagger"))
            .ToList();
    }
}
