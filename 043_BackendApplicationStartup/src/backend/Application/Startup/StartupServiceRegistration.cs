using System;
using Castle.MicroKernel.Registration;
using Castle.Windsor;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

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
            a<gh_eval_bd7>().ImplementedBy<gh_eval_bea>(),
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
            a<gh_eval_bk7>().ImplementedBy<gh_eval_gn>(),
            a<gh_eval_cc>().UsingFactoryMethod<gh_eval_cb>(kernel => new gh_eval_cb(gh_eval_adk.eval_b())).LifestyleSingleton(),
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
            gh_eval_gr.eval_b<gh_eval_cp>(),
            gh_eval_gr.eval_b<gh_eval_ct>(),
            a<gh_eval_nd>().LifestyleSingleton(),
            gh_eval_gr.eval_d<gh_eval_ow>(),
            gh_eval_gr.eval_b<gh_eval_ow, gh_eval_ox>(),
            gh_eval_blh.eval_a<gh_eval_gg>(gh_eval_gr.eval_e<gh_eval_ow, gh_eval_gg>().Forward<gh_eval_b8>()),
#if PENDING_PARTS
            gh_eval_gr.eval_f<gh_eval_b6, gh_eval_oc>(),
#endif
#if PENDING_PARTS
            gh_eval_gr.eval_d<gh_eval_od>(),
#endif
#if PENDING_PARTS
            a<gh_eval_am3>().Forward<gh_eval_am1>().Forward<gh_eval_bgt<gh_eval_anb>>().LifestyleSingleton(),
#endif
#if PENDING_PARTS
            a<gh_eval_gi>().Forward<gh_eval_am1>().Forward<gh_eval_bgt<gh_eval_anb>>().LifestyleSingleton(),
#endif
            a<gh_eval_bex>().LifestyleSingleton(),
            a<gh_eval_pm>().LifestyleSingleton(),
#if PENDING_PARTS
            a<gh_eval_mo>().LifestyleSingleton(),
#endif
            a<gh_eval_fx>().LifestyleSingleton(),
            a<gh_eval_pk>().LifestyleSingleton(),
            a<VeltaZa.Backend.asset.lucene_n.LocalSearchService>().LifestyleSingleton(),
            a<gh_eval_o0>().Forward<gh_eval_bgr>().LifestyleSingleton(),
            a<gh_eval_ku>().Forward<gh_eval_km>().Forward<gh_eval_bgr>().LifestyleSingleton(),
            a<gh_eval_g5>().Forward<gh_eval_bgp>().LifestyleSingleton(),
#if PENDING_PARTS
            a<gh_eval_gy>().Forward<gh_eval_bgr>().LifestyleSingleton(),
#endif
#if PENDING_PARTS
            a<gh_eval_ls>().LifeStyle.Transient,
#endif
            a<gh_eval_cj>().Forward<gh_eval_bgr>().Forward<VeltaZa.WebApp.IWebAppManager>(),
            a<gh_eval_g9>().Forward<gh_eval_g8>().Forward<gh_eval_bgr>(),
            a<gh_eval_b3>().Forward<gh_eval_gu>().LifestyleSingleton(),
#if PENDING_PARTS
            gh_eval_gr.eval_d<gh_eval_qa>(),
#endif
            a<gh_eval_aqc>().Forward<gh_eval_qc>().LifestyleSingleton());

        services.Configure<HostOptions>(p =>
        {
            p.ShutdownTimeout = TimeSpan.FromSeconds(10);
        });

#if PENDING_PARTS
        services.AddSingleton<gh_eval_dr>();
#endif
        services.AddSingleton<gh_eval_cq, gh_eval_cr>();

        gh_eval_eb.AddHttpClients(services);
        gh_eval_aii.AddGlobalization(services, environment.ContentRootPath, typeof(StartupServiceRegistration).Assembly);
    }

    public static ComponentRegistration<TService> a<TService>() where TService : class
    {
        return Component.For<TService>();
    }
}
