using VeltaZa.AI;
using VeltaZa.AI.Onnx;

namespace Wd14.ImageRecognition;

/// <summary>
/// Loads a WD14 tagger model directory: the ONNX graph <c>model.onnx</c> and the label file <c>selected_tags-CN.csv</c>.
/// The ONNX session is made on first use (on the GPU <c>gpuDeviceId</c> through DirectML when given, else on the CPU).
/// </summary>
public static class WdModelUtility
{
    public const string ModelFileName = "model.onnx";

    public static IInferenceSessionInstance<WdModelMetadata> Load(string modelDir, int? gpuDeviceId = null)
    {
        var vocab = new WdPredictorVocab(Path.Combine(modelDir, WdPredictorVocab.LABEL_FILENAME));
        var metadata = new WdModelMetadata(vocab.TagLines, vocab.TagNames, vocab.RatingIndexes, vocab.GeneralIndexes,
            vocab.CharacterIndexes);
        return OnnxModelUtility.Load(Path.Combine(modelDir, ModelFileName), metadata, gpuDeviceId);
    }
}
