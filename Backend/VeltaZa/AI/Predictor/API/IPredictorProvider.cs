namespace VeltaZa.AI.Predictor.API;

using System.Collections.Generic;

/// <summary>
/// Models provider.
/// </summary>
/// <typeparam name="TPredictor">Model base class.</typeparam>
public interface IPredictorProvider<TPredictor> {
  /// <summary>
  /// Called when the instance of the predictor is needed. This method may
  /// create a new instance of the model or take it from
  /// internal storage.
  /// </summary>
  /// <param name="modelName">Model name.</param>
  TPredictor CreatePredictor(ModelName modelName);

  /// <summary>
  /// Gets models definitions.
  /// </summary>
  IEnumerable<PredictorDef> GetDefinitions();

  /// <summary>
  /// Called when pooled predictor is needed.
  /// </summary>
  /// <param name="modelName">Model name.</param>
  /// <param name="predictor">Previously created predictor.</param>
  IPooledPredictor<TPredictor> CreatePooledPredictor(ModelName modelName, TPredictor predictor);
}
