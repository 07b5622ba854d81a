/*
 * Exposes a wrapped predictor instance together with a Reset operation.
 */
namespace VeltaZa.AI.Predictor.API;

public interface IPooledPredictor<TPredictor> {
  public TPredictor Predictor { get; }

  void Reset();
}
