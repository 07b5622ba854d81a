/*
 * Wires the image recognition feature into the Windsor container during pre-initialization. The
 * feature manager is always registered. The indexers, recognizer, handler, query service and
 * related services are registered only when the ImageRecognition task is enabled, and only after a
 * check that a tag search foundation is present. Initialization then passes the built service
 * provider to the feature startup routine.
 */
using Castle.MicroKernel.Registration;
using Castle.Windsor;
using FluentNHibernate.Cfg;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Priravio.Data.NHibernate;
using Priravio.DependencyInjection.Castle;
using Priravio.Modularity;
using Priravio.Module.ObjectMapper;
using VeltaZa.Backend.AI.Semantic;
using VeltaZa.Backend.AI.Semantic.Tagging;
using VeltaZa.Backend.AI.Semantic.Workspace.Analysis;
using VeltaZa.Backend.FileSearch.Semantic;
using VeltaZa.Backend.Indexing.Contracts;
using VeltaZa.Backend.Search.Contracts;

namespace VeltaZa.Backend.AI.ImageRecognition;

[DependsOn(
    typeof(ObjectMapperModule),
    typeof(AnalysisWorkspaceFoundationModule),
    typeof(SemanticTaggingFeatureModule))]
internal class FeatureModule : PriravioModuleWithCastle {
    public FeatureModule(IConfiguration configuration, IHostEnvironment environment) {
    }

    public override void PreInitialize(IPriravioInitializeContext context) {
        base.PreInitialize(context);

        var container = context.Services.GetWindsorContainer();
        // The settings must already be resolvable from the container here. The manager is built
        // eagerly so that its availability can gate the registrations below.
        var featureManager = new FeatureManager(container.Resolve<IAnalysisSettings>());
        _ = container.Register(
            For<FeatureManager>().Forward<IAnalysisFeatureManager>().Instance(featureManager).LifestyleSingleton()
        );

        // When the feature is disabled, the method returns before any other component, the DB
        // mapping provider or the object mapper profile is registered. Nothing else from this
        // feature can then be resolved.
        if (featureManager.GetFeature().Availability != AnalysisFeatureAvailability.Available) {
            return;
        }

        // Requires at least one registered handler for the tag search foundation. The exception
        // message names the semantic tagging module, listed in DependsOn, as the expected source.
        if (container.Kernel.GetAssignableHandlers(typeof(IRecognitionTagSearchFoundation)).Length == 0) {
            throw new InvalidOperationException("ImageRecognitionFeature requires SemanticTaggingFeatureModule to register RecognitionTagSearchFoundation before SearchTree RecognitionTags lexical queries are allowed. Check that the Semantic feature resources are enabled.");
        }

        _ = container.Register(
            For<FeatureProvider>().Forward<IIndexingProvider>().LifestyleSingleton(),
            RegistrationHelper.Service<IRecognitionTagIndexer, RecognitionTagIndexer>().Forward<IIndexingProvider>().LifestyleSingleton(),
            RegistrationHelper.Transient<AnalysisImageRecognizeDriver>(),
            RegistrationHelper.Service<VeltaZa.FileSystem.Contracts.ISourceOperateChecker, SourceOperateChecker>(),
            RegistrationHelper.Factory<AnalysisImageRecognizeDriver, AnalysisDriverFactory>(),
            For<FeatureLibaryService>().Forward<IAnalysisFeatureLibraryResourceService>().LifestyleSingleton(),
            For<AnalysisImageRecognizer>().LifestylePriravioScoped(),
            For<FeatureHandler>().Forward<IFileBasedAnalysisFeatureHandler>().LifestylePriravioScoped(),
            For<RecognitionTagQueryService>().Forward<IQueryService<RecognitionTagQuery>>().LifestylePriravioScoped(),
            For<IWorkContext>().ImplementedBy<WorkContext>().LifestylePriravioScoped()
        );

        // These two registrations go through the Microsoft service collection rather than Windsor.
        context.Services.AddScoped<IFeatureDbMappingProvider, DbMappingProvider>();
        context.Services.AddObjectMapperProfile<AutomapProfile>();
    }

    public override void Initialize(IPriravioApplicationContext context) {
        base.Initialize(context);
        FeatureStartup.Initialize(context.ServiceProvider);
    }

    /// <summary>
    /// Shorthand for Castle's Component.For, so the registrations above read as For&lt;T&gt;()
    /// inside this module.
    /// </summary>
    public static ComponentRegistration<T> For<T>() where T : class {
        return Component.For<T>();
    }

    private class DbMappingProvider : IFeatureDbMappingProvider {
        public void Configure(NHibernate.Cfg.Configuration config, MappingConfiguration mappingConfiguration) {
        }
    }
}
