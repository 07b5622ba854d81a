// Names 006's callers use for the start settings (zaldetro gh-eval.src.cs).
// The database boot (DatabaseBoot) names these classes by their obfuscated names.
global using gh_eval_bdp = StartupPreparation;
global using gh_eval_bdq = ProcessExtensions;
global using gh_eval_bds = PostgreSqlOutputLogger;
global using gh_eval_bdt = StartupResult;
// DatabaseInfo names its process controller DatabaseEvaluator.
global using DatabaseEvaluator = DatabaseProcessController;
