// Names the start chain uses for classes that stand elsewhere under their readable names.
global using BackendOption = VeltaZa.Backend.Startup.DatabaseStartupOption;
global using FrontendOption = VeltaZa.Backend.Startup.BackendStartupOption;
global using DiagnosticOption = VeltaZa.Backend.Startup.BackendDiagnosticOption;
global using AppException = Priravio.Startup.StartupException;
global using BootStartupManager = VeltaZa.Startup.BootStartupManager;
global using DbConfigurationSource = VeltaZa.Backend.Application.Startup.UserConfigurationSource;
global using ContainerEnvironment = ContainerDetector;
global using VeltaZaServiceCollectionBuilder = VeltaZa.Backend.Application.Startup.BootstrapApplication;
