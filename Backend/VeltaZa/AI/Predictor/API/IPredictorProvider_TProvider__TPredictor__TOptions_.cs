namespace VeltaZa.AI.Predictor.API;

/// <summary>
/// Models provider.
/// </summary>
/// <typeparam name="TProvider">Model provider class.</typeparam>
/// <typeparam name="TPredictor">Model base class.</typeparam>
/// <typeparam name="TOptions">Provider arguments type.</typeparam>
public interface IPredictorProvider<TProvider, TPredictor, TOptions> : IPredictorProvider<TPredictor> {
  /// <summary>
  /// Initializes predictor.
  /// </summary>
  /// <param name="options">Provider arguments.</param>
  void Init(TOptions options);

  /// <summary>
  /// Create model instance.
  /// </summary>
  /// <param name="modelName">Model name.</param>
  /// <param name="options">Provider arguments.</param>
  TPredictor CreatePredictor(ModelName modelName, TOptions options);

  /// <summary>
  /// Create dedicated model instance.
  /// </summary>
  /// <param name="modelName">Model name.</param>
  /// <param name="options">Provider arguments.</param>
  TPredictor CreateDedicatedPredictor(ModelName modelName, TOptions options);

  /// <summary>
  /// Returns a provider built from the given options. Callers should use the returned instance,
  /// since nothing here says this one changes.
  /// </summary>
  TProvider Rebuild(TOptions options);
}
