// Names 036 uses for classes that stand elsewhere under their readable names.
global using WrappedInitLoggerProvider = VeltaZa.Backend.Application.Startup.InitLoggerProviderWrapper;
