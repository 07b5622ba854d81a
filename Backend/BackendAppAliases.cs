// Names 010's callers use for classes that stand elsewhere under their readable names.
// The performance modes of api/startup are the CPU-limit levels of 041 (CpuLimitHelper).
global using PerformanceModes = VeltaZa.FileSystem.PerformanceMode;
// StartupModule's modules' dependencies (Priravio.Utilities' attribute), the modules that stand under the names of the modules built for them, its hubs and the self-test's publisher (Modules.SelfTest).
global using DependsOnAttribute = Priravio.Utilities.DependsOnAttribute;
global using SemanticStartupModule = VeltaZa.AI.Semantic.SemanticTextSearchModule;
global using FileSearchSemanticStartupModule = VeltaZa.Backend.AI.Indexing.SemanticIndexingModule;
global using ReduxModule = Priravio.Redux.ReduxModule;
global using SelfTestHubContext = VeltaZa.Backend.App.Modules.SelfTest.SelfTestProgressPublisher;
global using SelfTestHub = VeltaZa.Backend.App.Modules.SelfTest.SelfTestHub;
