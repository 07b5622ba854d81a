// Names the modules use for the module base and the contexts of its hooks.
global using ModuleBase = Priravio.Modularity.PriravioModule;
global using PriravioModuleWithCastle = Priravio.Modularity.PriravioModule;
global using VeltaZaModule = Priravio.Modularity.PriravioModule;
global using ApplicationLifecycleModule = Priravio.Modularity.PriravioModule;
global using ModuleConfigurationContext = Priravio.Modularity.ServiceConfigurationContext;
global using ApplicationInitializationContext = Priravio.Modularity.ApplicationInitializationContext;
global using HostContext = Priravio.Modularity.ServiceConfigurationContext;
global using DependOn = Priravio.Utilities.DependsOnAttribute;
