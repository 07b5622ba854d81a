/*
 * Names of the default predictor and the default model, as string constants.
 */
namespace VeltaZa.AI.ImageRecognition.Predictor;

public class ImageRecognitionPredictorConst
{
    public const string DefaultPredictorName = "Wd14.ImageRecognition.Predictor";
    public const string DefaultModelName = "wd-convnext-tagger-v3";
}
