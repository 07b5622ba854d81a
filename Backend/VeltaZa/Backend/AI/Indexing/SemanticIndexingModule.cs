/*
 * Wires up semantic indexing and search at startup, across both the Castle Windsor container and
 * the Microsoft service collection. Initialize always registers the semantic options and a startup
 * initializer. It registers the embedding, queueing, search and storage services, the database
 * mapping hook and a Refit model client only when embedding runs locally. Once the application is
 * initialized, SemanticStartup runs against the built service provider. The nested updater adds
 * the embedding store's NHibernate mappings whenever the schema is updated.
 */
using Castle.MicroKernel.Registration;
using Castle.Windsor;
using Priravio.DependencyInjection;
using Priravio.DependencyInjection.Castle;
using Priravio.Ddd.AppService;
using Priravio.Startup.Init;
using Priravio.Data.NHibernate;
using VeltaZa.AI;
using VeltaZa.AI.Embedding;
using VeltaZa.AI.Indexing;
using VeltaZa.AI.Onnx;
using VeltaZa.Backend.FileSearch.Semantic;
using VeltaZa.Backend.Indexing;
using VeltaZa.FileSystem.Indexing;
using VeltaZa.Core;
using System.Text.Json;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Refit;
using Priravio.Core;
using VeltaZa.FileSearch.Indexing.Background;
using VeltaZa.FileSystem.Contracts;
using Priravio.Data;
using VeltaZa.AI.Semantic.Search;
using VeltaZa.Backend.AI;
using VeltaZa.Backend.AI.Onnx;
using VeltaZa.Backend.AI.Semantic;
using VeltaZa.Backend.FileSearch.Indexing.Background;
using VeltaZa.Backend.FileSystem;
using VeltaZa.Backend.Indexing.Contracts;
using VeltaZa.Backend.Search.Contracts;
using VeltaZa.FileSearch.Indexing;

namespace VeltaZa.Backend.AI.Indexing;

/// <summary>
/// Declares this module's dependence on the ONNX AI module and the backend module.
/// </summary>
[DependOn(
    typeof(AIOnnxModule),
    typeof(BackendModule))]
internal class SemanticIndexingModule : VeltaZaModule
{
    public SemanticIndexingModule(
        IConfiguration configuration, IHostEnvironment environment)
    {
    }

    public override void Initialize(HostContext context)
    {
        base.Initialize(context);
        var services = context.Services;
        var container = CastleWindsorExtensions.GetWindsorContainer(services);
        // Resolving AppSettings here means AppSettings must already be registered in the Windsor
        // container before this module initializes. The resulting single option instance is then
        // served for both SemanticOption and SemanticOptions.
        var option = new SemanticOption(container.Resolve<AppSettings>());
        container.Register(Component.For<SemanticOption>().Forward<SemanticOptions>().Instance(option).LifestyleSingleton());
        // Registered before the mode check, so this initializer exists as an IStartupTask in every
        // embedding mode.
        container.Register(Component.For<VeltaZa.Backend.AI.Semantic.App.Reindex.SemanticStoreStartupInitializer>().Forward<IStartupTask>().LifestyleSingleton());

        // In any mode other than Local, everything below is skipped: no searchers, task queues,
        // generators, scoped stores, schema updater or model HTTP client are registered.
        if (option.Embedding.Mode != EmbeddingMode.Local)
            return;

        // Components here are either container-wide singletons or host-scoped. The text and image
        // providers are both forwarded to IEmbeddingGeneratorProvider, so resolving every
        // implementation of that service yields both.
        container.Register(
            Component.For<SemanticSearcher>().Forward<ISemanticSearcher>().LifestyleSingleton(),
            TaskQueues.Queue<SemanticEmbeddingTask>(),
            TaskQueues.Processor<SemanticEmbeddingTask, SemanticIndexingProcessor>(),
            Component.For<QuantizedVectors>().LifestyleSingleton(),
            Component.For<TextEmbeddingGenerator>().Forward<ITextEmbeddingGenerator>().LifestyleSingleton(),
            Component.For<OnnxEmbeddingGeneratorLimiter>().LifestyleSingleton(),
            Component.For<ISourceOperateChecker>().ImplementedBy<SemanticSourceOperateChecker>().LifestyleSingleton(),
            Component.For<OnnxEmbeddingGenerator>().LifestyleSingleton(),
            Component.For<ISemanticModelClient>().ImplementedBy<SemanticModelClient>().LifestyleSingleton(),
            Component.For<SemanticModelLoader>().LifestyleSingleton(),
            Component.For<SourceSemanticManager>().Forward<ISourceSemanticManager>().LifestyleSingleton(),
            CastleWindsorExtensions.LifestyleHostScoped(Component.For<SourceEmbeddingStatusAppService>()),
            Component.For<SemanticIndexingMonitor>().LifestyleSingleton(),
            TaskQueues.Worker<SemanticCleanupTask>(),
            CastleWindsorExtensions.LifestyleHostScoped(Component.For<EmbeddingGeneratorContext>()),
            CastleWindsorExtensions.LifestyleHostScoped(Component.For<TextEmbeddingGeneratorProvider>().Forward<IEmbeddingGeneratorProvider>()),
            CastleWindsorExtensions.LifestyleHostScoped(Component.For<ImageEmbeddingGeneratorProvider>().Forward<IEmbeddingGeneratorProvider>()),
            CastleWindsorExtensions.LifestyleHostScoped(Component.For<ISourceEmbeddingStore>().ImplementedBy<SourceEmbeddingStore>()),
            CastleWindsorExtensions.LifestyleHostScoped(Component.For<IFileSystemDeleteHandler>().ImplementedBy<SemanticSourceDeletedHandler>()),
            CastleWindsorExtensions.LifestyleHostScoped(Component.For<SourceEmbeddingWriter>().Forward<ISourceEmbeddingWriter>()),
            CastleWindsorExtensions.LifestyleHostScoped(Component.For<SourceEmbeddingReader>().Forward<ISourceEmbeddingReader>()),
            CastleWindsorExtensions.LifestyleHostScoped(Component.For<VectorSearcher<FileRecord>>()),
            CastleWindsorExtensions.LifestyleHostScoped(Component.For<VectorIndexer<FileRecord>>()),
            CastleWindsorExtensions.LifestyleHostScoped(Component.For<SemanticSearchHandler>().Forward<ISearchHandler<SemanticSearchRequest>>()),
            CastleWindsorExtensions.LifestyleHostScoped(Component.For<SemanticSearchResultMapper>()),
            CastleWindsorExtensions.LifestyleHostScoped(Component.For<AvailableChecker>().Forward<IAvailableChecker>()),
            CastleWindsorExtensions.LifestyleHostScoped(Component.For<ICleanupWorker>().ImplementedBy<SemanticCleaner>()),
            CastleWindsorExtensions.LifestyleHostScoped(Component.For<SemanticStatusReporter>()));

        // These services go into the Microsoft service collection directly rather than through the
        // Windsor registration API.
        services.AddScoped<SourceEmbeddingStoreEx>();
        // Every consumer receives the same SemanticModel.Default instance.
        services.AddSingleton<SemanticModel>(SemanticModel.Default);
        services.AddScoped<SourceSemanticSearchService>();
        services.AddScoped<SourceSemanticService>();
        services.AddScoped<TextEmbeddingGeneratorPool>();
        // Registering the updater here keeps the embedding tables out of the schema when embedding
        // is not local.
        services.AddScoped<IDbSchemaUpdater, SemanticDbUpdater>();

        // These serializer options carry the custom converter, so Refit request and response
        // bodies for the model API pass through SemanticJsonConverter.
        var options = new JsonSerializerOptions();
        options.Converters.Add(
            new SemanticJsonConverter());

        var settings = new RefitSettings
        {
            ContentSerializer = new SystemTextJsonContentSerializer(options)
        };

        // The model API client is registered with a fixed loopback base address and port, so the
        // model service must be reachable on this host.
        RefitClientExtensions.AddRefitClient<ISemanticModelApi, SemanticModelApiClient>(services, settings)
            .ConfigureHttpClient(client => client.BaseAddress = new Uri("http://127.0.0.1:8003"));
    }

    /// <summary>
    /// This method has no embedding-mode check, so SemanticStartup runs with the application's
    /// service provider in every mode after base initialization.
    /// </summary>
    public override void OnApplicationInitialization(ApplicationInitializationContext context)
    {
        base.OnApplicationInitialization(context);
        SemanticStartup.Run(context.ServiceProvider);
    }

    /// <summary>
    /// Hooks the embedding store into schema updates. It only adds Fluent mappings and leaves the
    /// NHibernate configuration argument untouched.
    /// </summary>
    private class SemanticDbUpdater : IDbSchemaUpdater
    {
        public void Update(NHibernate.Cfg.Configuration configuration, FluentNHibernate.Cfg.MappingConfiguration mapping)
        {
            SourceEmbeddingStore.Map(mapping);
        }
    }
}
