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

namespace VeltaZa.Backend.Application.Startup;

internal class StartupServiceRegistration
{
    public static void Registrar(IServiceCollection services, IConfiguration configuration, IHostEnvironment environment)
    {
        services.AddHostedService<gh_eval_bb>();
        WindsorContainer windsorContainer = (WindsorContainer)gh_eval_aak.eval_a<IWindsorContainer>(services);

        windsorContainer.Register(
            gh_eval_blh.eval_a<gh_eval_abb>(a<gh_eval_abb>().ImplementedBy<gh_eval_abg>()),
            gh_eval_blh.eval_a<gh_eval_abc>(a<gh_eval_abc>().ImplementedBy<gh_eval_abd>()),
#if PENDING_PARTS
            a<gh_eval_amz>(),
#endif
            a<gh_eval_bd7>().ImplementedBy<DiagnosticsProvider>(),
            a<gh_eval_bc2>().Forward<gh_eval_bc1>().Forward<gh_eval_bfw>(),
            a<gh_eval_bnm>().Forward<gh_eval_bnl>().LifestyleSingleton(),
            a<gh_eval_b7>().LifestyleSingleton(),
#if PENDING_PARTS
            a<gh_eval_gs>().Forward<gh_eval_bgr>().LifestyleSingleton(),
#endif
            a<gh_eval_bfs>().Forward<gh_eval_bgr>().LifestyleSingleton(),
#if PENDING_PARTS
            gh_eval_gr.eval_g<gh_eval_gd, gh_eval_ge>(),
#endif
            a<IDataAccessConfigurationContributor>().ImplementedBy<gh_eval_gn>(),
            a<gh_eval_cc>().UsingFactoryMethod<gh_eval_cb>(kernel => new gh_eval_cb(ProgramDataDirectory.eval_b())).LifestyleSingleton(),
            a<gh_eval_b1>().LifestyleSingleton(),
#if PENDING_PARTS
            gh_eval_blh.eval_a<gh_eval_hd>(a<gh_eval_hd>().Forward<gh_eval_he>()),
#endif
#if PENDING_PARTS
            a<gh_eval_ha>().LifestyleSingleton(),
#endif
#if PENDING_PARTS
            gh_eval_gr.c<gh_eval_bgm, gh_eval_bb1>().LifestyleSingleton(),
#endif
            gh_eval_gr.eval_b<Install>(),
            gh_eval_gr.eval_b<gh_eval_ct>(),
            a<HubMessenger>().LifestyleSingleton(),
            gh_eval_gr.eval_d<gh_eval_ow>(),
            gh_eval_gr.eval_b<gh_eval_ow, gh_eval_ox>(),
            gh_eval_blh.eval_a<gh_eval_gg>(gh_eval_gr.eval_e<gh_eval_ow, gh_eval_gg>().Forward<IPerformanceModeManager>()),
#if PENDING_PARTS
            gh_eval_gr.eval_f<gh_eval_b6, gh_eval_oc>(),
#endif
#if PENDING_PARTS
            gh_eval_gr.eval_d<gh_eval_od>(),
#endif
#if PENDING_PARTS
            a<gh_eval_am3>().Forward<ITextRecognizer>().Forward<gh_eval_bgt<NamedValue>>().LifestyleSingleton(),
#endif
#if PENDING_PARTS
            a<gh_eval_gi>().Forward<ITextRecognizer>().Forward<gh_eval_bgt<NamedValue>>().LifestyleSingleton(),
#endif
            a<TaskRunner>().LifestyleSingleton(),
            a<MemoryCache>().LifestyleSingleton(),
#if PENDING_PARTS
            a<gh_eval_mo>().LifestyleSingleton(),
#endif
            a<QueryCompiler>().LifestyleSingleton(),
            a<LexicalSearchService>().LifestyleSingleton(),
            a<VeltaZa.Backend.asset.lucene_n.LocalSearchService>().LifestyleSingleton(),
            a<gh_eval_o0>().Forward<gh_eval_bgr>().LifestyleSingleton(),
            a<SearchEngineCore>().Forward<QueryCompileOptions>().Forward<gh_eval_bgr>().LifestyleSingleton(),
            a<gh_eval_g5>().Forward<IInit>().LifestyleSingleton(),
#if PENDING_PARTS
            a<gh_eval_gy>().Forward<gh_eval_bgr>().LifestyleSingleton(),
#endif
#if PENDING_PARTS
            a<gh_eval_ls>().LifeStyle.Transient,
#endif
            a<WebAppManager>().Forward<gh_eval_bgr>().Forward<VeltaZa.WebApp.IWebAppManager>(),
            a<gh_eval_g9>().Forward<gh_eval_g8>().Forward<gh_eval_bgr>(),
            a<gh_eval_b3>().Forward<gh_eval_gu>().LifestyleSingleton(),
#if PENDING_PARTS
            gh_eval_gr.eval_d<gh_eval_qa>(),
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
