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
        var container = ServiceLookupHelper.GetSingletonInstanceOrNull<IWindsorContainer>(context.Services);
        container.Register(
            Component.For<QuarantineFileStore>().LifestyleSingleton(),
            Component.For<QuarantineAuditLog>().Forward<IQuarantineAuditLogQueryService>().LifestyleSingleton(),
            Component.For<IQuarantineAppService>().ImplementedBy<QuarantineAppService>().LifestyleSingleton(),
            Component.For<IVersionManageService>().ImplementedBy<VersionManageService>().LifestyleSingleton(),
            Component.For<ISearchQualityEvaluationService>().ImplementedBy<SearchQualityEvaluationService>().LifestyleSingleton(),
            Component.For<ISearchSourceInternalService>().ImplementedBy<SearchSourceInternalService>().LifestyleSingleton(),
            Component.For<ISearchResourceService>().ImplementedBy<SearchResourceService>().LifestyleTransient(),
            // the api/Search/[action] controller's collaborators (gh_eval.cs) and its base SystemAppService's
            Component.For<SemanticTagging>().LifestyleSingleton(),
            Component.For<VolumeQueryService>().LifestyleSingleton(),
            Component.For<SearchQueryResolver>().LifestyleSingleton(),
            Component.For<SearchResultComposer>().DependsOn(Dependency.OnValue<ISearchResultPreprocessor[]>(new ISearchResultPreprocessor[0])).LifestyleSingleton(),
            Component.For<ServiceScopeOpener>().LifestyleSingleton(),
            Component.For<SearchResultHelper>().LifestyleSingleton(),
            Component.For<FileEntityStore>().LifestyleSingleton(),
            Component.For<SearchResultMapper>().LifestyleSingleton(),
            Component.For<SemanticFileSearcher>().LifestyleSingleton(),
            Component.For<BoxService>().LifestyleSingleton(),
            Component.For<SearchKeywordExtractor>().LifestyleSingleton(),
            Component.For<VectorSearchService>().LifestyleSingleton(),
            Component.For<SearchVectorStore>().LifestyleSingleton(),
            Component.For<SearchIndexService>().LifestyleSingleton(),
            Component.For<SystemStateProvider>().LifestyleSingleton(),
            Component.For<OrderedSourceSearcher>().UsingFactoryMethod(() => new OrderedSourceSearcher(new ISearchSource[] { new IndexSearchSource() })).LifestyleSingleton(),
            Component.For<IStore<gh_eval_a4g>>().UsingFactoryMethod(() => new Priravio.Redux.AsyncStore<gh_eval_a4g>(default, new gh_eval_a4g(), StoreDispatchMode.b)).LifestyleSingleton());
    }
}
