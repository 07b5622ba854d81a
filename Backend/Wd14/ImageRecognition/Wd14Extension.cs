using Microsoft.Extensions.DependencyInjection;
using Priravio.Extensions;
using VeltaZa.AI.ImageRecognition.Predictor.API.V2;

namespace Wd14.ImageRecognition;

/// <summary>
/// The WD14 image tagger extension (Wd14.ImageRecognition.Predictor): its predictor provider.
/// </summary>
public class Wd14Extension : ExtensionBase
{
    public override void ConfigureServices(ExtensionServiceConfigurationContext context)
    {
        context.Services.AddSingleton<IImagePredictorProvider, Wd14PredictorProvider>();
    }
}
