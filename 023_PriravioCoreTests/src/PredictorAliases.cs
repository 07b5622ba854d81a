// Obfuscated names of the predictor pool (helper ai3).
global using gh_eval_biy = VeltaZa.AI.Predictor.PredictorCreationMode;
global using gh_eval_am5 = VeltaZa.AI.TagModel;
