using System;
using Castle.MicroKernel.Registration;
using Castle.Windsor;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using API.Query.DataModels;
using Priravio;
using Priravio.Modular.Base;
using Priravio.Startup.Init;
using VeltaZa.Backend.FileSystem;
using VeltaZa.Backend.Queries;
using VeltaZa.Backend.Startup;
using VeltaZa.Backend.asset.lucene_n;
using VeltaZa.Backend.Service.Music.Eval;
using VeltaZa.Ddd.BasicLibrary.Vmd.Setting;
using VeltaZa.QueryLanguage;

namespace VeltaZa.Backend.Application.Startup;

internal class StartupServiceRegistration
{
    public static void Registrar(IServiceCollection services, IConfiguration configuration, IHostEnvironment environment)
    {
        services.AddHostedService<StartupHostedService>();
        WindsorContainer windsorContainer = (WindsorContainer)ServiceLookupHelper.GetSingletonInstanceOrNull<IWindsorContainer>(services);

        windsorContainer.Register(
            WindsorRegistrationDefaults.LifestyleScoped<IServiceScopeContext>(a<IServiceScopeContext>().ImplementedBy<ServiceScopeContext>()),
            WindsorRegistrationDefaults.LifestyleScoped<IServiceScopeContextAccessor>(a<IServiceScopeContextAccessor>().ImplementedBy<ServiceScopeContextAccessor>()),
#if PENDING_PARTS
            a<gh_eval_amz>(),
#endif
            a<IDiagnosticsProvider>().ImplementedBy<DiagnosticsProvider>(),
            a<AppLifetimeManager>().Forward<IApplicationLifetimeManager>().Forward<gh_eval_bfw>(),
            a<StartupServiceListBuilder>().Forward<IStartupServiceListBuilder>().LifestyleSingleton(),
            a<StoreInitializer>().LifestyleSingleton(),
#if PENDING_PARTS
            a<gh_eval_gs>().Forward<IAsyncInitService>().LifestyleSingleton(),
#endif
            a<PdbFileCleaner>().Forward<IAsyncInitService>().LifestyleSingleton(),
#if PENDING_PARTS
            StateStoreRegistrations.eval_g<gh_eval_gd, gh_eval_ge>(),
#endif
            a<IDataAccessConfigurationContributor>().ImplementedBy<BackendDataAccessContributor>(),
            a<IDataDirectory>().UsingFactoryMethod<DataDirectory>(kernel => new DataDirectory(ProgramDataDirectory.GetPath())).LifestyleSingleton(),
            a<AllStoresInitializer>().LifestyleSingleton(),
#if PENDING_PARTS
            WindsorRegistrationDefaults.eval_a<gh_eval_hd>(a<gh_eval_hd>().Forward<gh_eval_he>()),
#endif
#if PENDING_PARTS
            a<gh_eval_ha>().LifestyleSingleton(),
#endif
#if PENDING_PARTS
            StateStoreRegistrations.c<IAlwaysReportedStartupCheck, gh_eval_bb1>().LifestyleSingleton(),
#endif
            StateStoreRegistrations.Transient<Install>(),
            StateStoreRegistrations.Transient<Subscription>(),
            a<HubMessenger>().LifestyleSingleton(),
            StateStoreRegistrations.Store<PerformanceSettingState>(),
            StateStoreRegistrations.StateLoader<PerformanceSettingState, PerformanceSettingStore>(),
            WindsorRegistrationDefaults.LifestyleScoped<PerformanceModeManager>(StateStoreRegistrations.StateHandler<PerformanceSettingState, PerformanceModeManager>().Forward<IPerformanceModeManager>()),
#if PENDING_PARTS
            StateStoreRegistrations.eval_f<gh_eval_b6, gh_eval_oc>(),
#endif
#if PENDING_PARTS
            StateStoreRegistrations.eval_d<gh_eval_od>(),
#endif
#if PENDING_PARTS
            a<gh_eval_am3>().Forward<ITextRecognizer>().Forward<IInitWithContext<NamedValue>>().LifestyleSingleton(),
#endif
#if PENDING_PARTS
            a<gh_eval_gi>().Forward<ITextRecognizer>().Forward<IInitWithContext<NamedValue>>().LifestyleSingleton(),
#endif
            a<TaskRunner>().LifestyleSingleton(),
            a<MemoryCache>().LifestyleSingleton(),
#if PENDING_PARTS
            a<gh_eval_mo>().LifestyleSingleton(),
#endif
            a<QueryCompiler>().LifestyleSingleton(),
            a<LexicalSearchService>().LifestyleSingleton(),
            a<VeltaZa.Backend.asset.lucene_n.LocalSearchService>().LifestyleSingleton(),
            a<SynonymDictionary>().Forward<IAsyncInitService>().LifestyleSingleton(),
            a<SearchEngineCore>().Forward<QueryCompileOptions>().Forward<IAsyncInitService>().LifestyleSingleton(),
            a<BackgroundTaskNotifier>().Forward<IInit>().LifestyleSingleton(),
#if PENDING_PARTS
            a<gh_eval_gy>().Forward<IAsyncInitService>().LifestyleSingleton(),
#endif
#if PENDING_PARTS
            a<gh_eval_ls>().LifeStyle.Transient,
#endif
            a<WebAppManager>().Forward<IAsyncInitService>().Forward<VeltaZa.WebApp.IWebAppManager>(),
            a<DemoModeService>().Forward<IDemoModeService>().Forward<IAsyncInitService>(),
            a<IStartupInitializeManager>().Forward<StartupInitializeManager>().LifestyleSingleton(),
#if PENDING_PARTS
            StateStoreRegistrations.eval_d<gh_eval_qa>(),
#endif
            a<BackendActivity>().Forward<IBackendActivity>().LifestyleSingleton());

        services.Configure<HostOptions>(p =>
        {
            p.ShutdownTimeout = TimeSpan.FromSeconds(10);
        });

#if PENDING_PARTS
        services.AddSingleton<gh_eval_dr>();
#endif
        services.AddSingleton<IKiteService, KiteService>();

        HttpClientServiceExtensions.AddHttpClients(services);
        LocalizerFactoryServiceExtension.AddGlobalization(services, environment.ContentRootPath, typeof(StartupServiceRegistration).Assembly);
    }

    public static ComponentRegistration<TService> a<TService>() where TService : class
    {
        return Component.For<TService>();
    }
}
