// Names 006's callers use for the start settings (zaldetro gh-eval.src.cs).
// The database boot (DatabaseBoot) names these classes by their obfuscated names.
// DatabaseInfo names its process controller DatabaseEvaluator.
global using DatabaseEvaluator = DatabaseProcessController;
