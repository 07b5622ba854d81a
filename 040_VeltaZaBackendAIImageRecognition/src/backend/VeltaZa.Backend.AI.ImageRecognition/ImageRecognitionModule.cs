using Microsoft.Extensions.DependencyInjection;
using Priravio.Extensions;
using Priravio.Modularity;
using Priravio.Utilities;
using VeltaZa.AI.ImageRecognition.Predictor;
using VeltaZa.Backend.AI;
using Wd14.ImageRecognition;

namespace VeltaZa.AI.ImageRecognition;

/// <summary>
/// Image recognition (tagging): the tagger manager behind ImageRecognitionAppService, and the integrated WD14 tagger
/// extension, whose folder is <c>App_Data/Resource/Extensions/Wd14.ImageRecognition.Predictor/backend</c> under the
/// program (its models in <c>models/&lt;modelName&gt;/</c>); at the start it registers the app service's endpoints (Plugin).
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
        services.AddSingleton<ImageTaggerPluginManager>();
        services.AddSingleton<gh_eval_un>();
        services.AddSingleton<ImageRecognitionPredictorHost>();
        services.AddSingleton<ISystemRegistry, SystemRegistry>();
    }

    public override void OnApplicationInitialization(ApplicationInitializationContext context)
    {
        base.OnApplicationInitialization(context);
        Plugin.Register(context.ServiceProvider);
    }
}
