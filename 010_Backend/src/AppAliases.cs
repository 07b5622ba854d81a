// Names the app layer's callers (010, 033) use for classes that stand elsewhere under their readable names.
// 033 RequestLanguageResolver: the localization matcher and culture evaluator of 042 (Globalization/Loader.Eval.cs).
global using gh_eval_aim = Priravio.Globalization.LocalizationManager;
global using gh_eval_aij = Priravio.Globalization.CultureEvaluator;
