using Microsoft.Extensions.DependencyInjection;
using Priravio.Extensions;
using Priravio.Modularity;
using Priravio.Utilities;
using VeltaZa.AI.ImageRecognition.Predictor;
using VeltaZa.AI.ImageRecognition.Predictor.API.V2;
using VeltaZa.Backend.AI;
using VeltaZa.FileSystem.Contracts;
using Wd14.ImageRecognition;

namespace VeltaZa.AI.ImageRecognition;

/// <summary>
/// Image recognition (tagging): the taggers' registry (ImageRecognitionPredictorRegistry) behind ImageRecognitionAppService, and the integrated WD14 tagger
/// extension, whose folder is <c>App_Data/Resource/Extensions/Wd14.ImageRecognition.Predictor/backend</c> under the
/// program (its models in <c>models/&lt;modelName&gt;/</c>); at the start it registers the app service's endpoints (Plugin);
/// the models' tag lists are TagResolverAppService's (<c>api/app/tag-resolver/image-tags</c>). A source added with image
/// recognition on has its models loaded and tried (Indexer) and its images tagged while it is indexed (the resolve provider);
/// the search by image tag (IImageRecognitionSearch) answers a query's tag part over the local index; at the start
/// ImageTagFinder gathers the tags each model gives.
/// </summary>
[DependsOn(typeof(AIModule))]
internal class ImageRecognitionModule : PriravioModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        base.ConfigureServices(context);
        var services = context.Services;
        var directory = Path.Combine(AppContext.BaseDirectory, ExtensionManager.RelativeBasePath, "Extensions",
            ImageRecognitionPredictorConst.DefaultPredictorName, "backend");
        services.AddSingleton<IExtensionEnvironment<Wd14Extension>>(new ExtensionEnvironment<Wd14Extension>(directory));
        new Wd14Extension().ConfigureServices(
            new ExtensionServiceConfigurationContext(services, services, new Dictionary<object, object>(), directory));
        services.AddSingleton<IGpuInfoProvider>(provider => provider.GetRequiredService<GpuInfoService>());
        services.AddSingleton<ImageRecognitionPredictorRegistry>();
        services.AddSingleton<ImageRecognitionPredictorHost>();
        services.AddSingleton<ImageTagFinder>();
        services.AddSingleton<IRecognitionTagFinder>(provider => provider.GetRequiredService<ImageTagFinder>());
        services.AddSingleton<IAsyncInitService>(provider => provider.GetRequiredService<ImageTagFinder>());
        services.AddSingleton<ISystemRegistry, SystemRegistry>();
        services.AddTransient(provider => provider.GetServices<IImagePredictorProvider>().ToArray());
        services.AddSingleton<IImageTagPredictorManager>(provider => provider.GetRequiredService<ImageRecognitionPredictorRegistry>());
        services.AddTransient(provider => new Lazy<IImageTagPredictorManager>(provider.GetRequiredService<IImageTagPredictorManager>));
        services.AddSingleton<ISourceOperateChecker, VeltaZa.Backend.AI.ImageRecognition.Indexer>();
        services.AddSingleton<VeltaZa.Backend.AI.Semantic.Tagging.ISemanticTagPredictor>(provider => provider.GetRequiredService<ImageRecognitionPredictorHost>());
        services.AddSingleton<IResolveProviderFactory, VeltaZa.Backend.AI.ImageRecognition.ImageRecognitionResolveProviderFactory>();
        services.AddSingleton<VeltaZa.Backend.Search.Contracts.ISearchIntegration, VeltaZa.Backend.asset.lucene_n.LexicalSearchIntegration>();
        services.AddSingleton<VeltaZa.Backend.Search.Contracts.ISearchResultMapper, VeltaZa.Backend.asset.lucene_n.LexicalSearchResultMapper>();
        services.AddSingleton<VeltaZa.Backend.Search.Contracts.ILexicalDocumentStore, VeltaZa.Backend.asset.lucene_n.LexicalDocumentStore>();
        services.AddTransient<VeltaZa.Backend.AI.ImageRecognition.IImageRecognitionSearch, VeltaZa.Backend.AI.ImageRecognition.ImageRecognitionSearch>();
    }

    public override void OnApplicationInitialization(ApplicationInitializationContext context)
    {
        base.OnApplicationInitialization(context);
        Plugin.Register(context.ServiceProvider);
    }
}
