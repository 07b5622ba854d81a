// Obfuscated names used in 039 (and by its callers) for the readable classes declared in this part.
global using gh_eval_agr = VeltaZa.QueryLanguage.ParsedQuery;
