// Obfuscated names of the semantic store (helper ai3).
global using gh_eval_a8y = VeltaZa.Backend.AI.Semantic.TextSpanEmbeddingMap;

// The startup task SemanticStoreStartupInitializer is (run by StartupTaskRunner) is 010's IStartupTask.
global using IStartupTask = VeltaZa.Backend.AppService.DependencyInjection.IStartupTask;
