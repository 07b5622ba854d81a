/*
 * Enumerates the two predictor creation modes, Shared and Dedicated.
 */
namespace VeltaZa.AI.Predictor;

enum PredictorCreationMode {
	Shared,
	Dedicated
}
