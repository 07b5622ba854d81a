/*
 * Declares an integer version and a liveness check for predictors.
 */
namespace VeltaZa.AI.Predictor;

interface IVersionedPredictor {
  int Version { get; }
  bool IsAlive();
}
