// Obfuscated names used by the search engine's files (041, helper search) for the readable classes declared in them.
global using gh_eval_f0 = SlopToken;
global using gh_eval_fw = VeltaZa.Backend.Queries.QueryPredicateCompiler;
global using gh_eval_fx = QueryCompiler;
global using gh_eval_fy = CompiledQuery;
global using gh_eval_fz = QueryMatcher;
global using gh_eval_km = VeltaZa.Backend.Queries.QueryCompileOptions;
