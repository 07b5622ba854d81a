// Obfuscated names of the semantic store.

// The startup task SemanticStoreStartupInitializer is (run by StartupTaskRunner) is 010's IStartupTask.
global using IStartupTask = VeltaZa.Backend.AppService.DependencyInjection.IStartupTask;
