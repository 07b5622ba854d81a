// Obfuscated names of the predictor pool (helper ai3).
global using gh_eval_biy = VeltaZa.AI.Predictor.PredictorCreationMode;
