// Obfuscated names used in 039 (and by its callers) for the readable classes declared in this part.
global using gh_eval_agd = TokenExtensions;
global using gh_eval_agf = VeltaZa.QueryLanguage.QuerySource;
global using gh_eval_agg = TokenReplacement;
global using gh_eval_agi = QueryToken;
global using gh_eval_agj = QueryTransformException;
global using gh_eval_agl = VeltaZa.QueryLanguage.ScriptHelper;
global using gh_eval_agm = VeltaZa.QueryLanguage.LabeledValue;
global using gh_eval_agq = VeltaZa.QueryLanguage.EvaluationFlag;
global using gh_eval_agr = VeltaZa.QueryLanguage.ParsedQuery;
global using eval_ara = QueryTransformException;
global using eval_arb = QueryTransformError;
global using eval_are = VeltaZa.QueryLanguage.CodeBuilder;
global using eval_arf = VeltaZa.QueryLanguage.CodeUnit;
