using VeltaZa.AI.Predictor;
using VeltaZa.AI.ImageRecognition.Predictor.API.V2;


internal    class ImageRecognitionPredictorHost : gh_eval_bix<VeltaZa.AI.ImageRecognition.Predictor.API.V2.IImagePredictorProvider, VeltaZa.AI.ImageRecognition.Predictor.API.V2.IImageTagPredictor, VeltaZa.AI.ImageRecognition.Predictor.API.V2.ImageRecognitionPredictorOptions>, VeltaZa.Backend.AI.Semantic.Tagging.ISemanticTagPredictor {
	public ImageRecognitionPredictorHost(
      gh_eval_un providerSource,
      gh_eval_biy mode = default)
      : base(providerSource, mode)
    {
    }
}
