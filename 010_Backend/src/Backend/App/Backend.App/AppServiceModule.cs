using Castle.MicroKernel.Registration;
using Castle.Windsor;
using Priravio.Modularity;
using Priravio.Utilities;
using VeltaZa.Backend.FileSystem;
using VeltaZa.Backend.Search.Engine2;

namespace VeltaZa.Backend.AppService;

/// <summary>
/// The app layer's services behind the controllers of VeltaZa.Backend.App (apps/.../Controllers): the quarantine and the
/// version management (api/quarantine), the search quality evaluation (api/search-quality-evaluation), the sources' reload (api/search-sources/internal), the file search (api/search, api/Search/[action]).
/// </summary>
[DependsOn(typeof(FileSystemServicesModule))]
internal class AppServiceModule : PriravioModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        base.ConfigureServices(context);
        var container = gh_eval_aak.eval_a<IWindsorContainer>(context.Services);
        container.Register(
            Component.For<QuarantineFileStore>().LifestyleSingleton(),
            Component.For<QuarantineAuditLog>().Forward<IQuarantineAuditLogQueryService>().LifestyleSingleton(),
            Component.For<IQuarantineAppService>().ImplementedBy<QuarantineAppService>().LifestyleSingleton(),
            Component.For<IVersionManageService>().ImplementedBy<VersionManageService>().LifestyleSingleton(),
            Component.For<ISearchQualityEvaluationService>().ImplementedBy<SearchQualityEvaluationService>().LifestyleSingleton(),
            Component.For<ISearchSourceInternalService>().ImplementedBy<SearchSourceInternalService>().LifestyleSingleton(),
            Component.For<ISearchResourceService>().ImplementedBy<SearchResourceService>().LifestyleTransient(),
            // the api/Search/[action] controller's collaborators (gh_eval.cs) and its base SystemAppService's
            Component.For<gh_eval_ay1>().LifestyleSingleton(),
            Component.For<gh_eval_aq8>().LifestyleSingleton(),
            Component.For<gh_eval_au1>().LifestyleSingleton(),
            Component.For<SearchResultComposer>().DependsOn(Dependency.OnValue<gh_eval_aum[]>(new gh_eval_aum[0])).LifestyleSingleton(),
            Component.For<gh_eval_aao>().LifestyleSingleton(),
            Component.For<gh_eval_az6>().LifestyleSingleton(),
            Component.For<gh_eval_awm>().LifestyleSingleton(),
            Component.For<gh_eval_app>().LifestyleSingleton(),
            Component.For<gh_eval_apn>().LifestyleSingleton(),
            Component.For<gh_eval_ap7>().LifestyleSingleton(),
            Component.For<gh_eval_aaw>().LifestyleSingleton(),
            Component.For<gh_eval_avq>().LifestyleSingleton(),
            Component.For<gh_eval_avr>().LifestyleSingleton(),
            Component.For<gh_eval_at9>().LifestyleSingleton(),
            Component.For<gh_eval_a6n>().LifestyleSingleton(),
            Component.For<OrderedSourceSearcher>().UsingFactoryMethod(() => new OrderedSourceSearcher(new ISearchSource[] { new gh_eval_ap3() })).LifestyleSingleton(),
            Component.For<gh_eval_bhz<gh_eval_a4g>>().UsingFactoryMethod(() => new Priravio.Redux.gh_eval_bg5<gh_eval_a4g>(default, new gh_eval_a4g(), gh_eval_bh3.b)).LifestyleSingleton());
    }
}
