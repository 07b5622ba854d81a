/*
 * Wraps the generic predictor pool around the V2 image tag predictor types and offers it as a
 * semantic tag predictor; all pooling behaviour comes from the base class.
 */
using VeltaZa.AI.Predictor;
using VeltaZa.AI.ImageRecognition.Predictor.API.V2;
using VeltaZa.AI.ImageRecognition;


internal    class ImageRecognitionPredictorHost : PredictorPool<VeltaZa.AI.ImageRecognition.Predictor.API.V2.IImagePredictorProvider, VeltaZa.AI.ImageRecognition.Predictor.API.V2.IImageTagPredictor, VeltaZa.AI.ImageRecognition.Predictor.API.V2.ImageRecognitionPredictorOptions>, VeltaZa.Backend.AI.Semantic.Tagging.ISemanticTagPredictor {
	/// <summary>
	/// The registry and creation mode pass straight to the base pool.
	/// </summary>
	public ImageRecognitionPredictorHost(
      ImageRecognitionPredictorRegistry providerSource,
      PredictorCreationMode mode = default)
      : base(providerSource, mode)
    {
    }
}
