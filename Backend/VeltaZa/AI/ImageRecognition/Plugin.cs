/*
 * Registers the image recognition app service as a registry endpoint with three named operations,
 * first resolving the registry when given a service provider.
 */
using Microsoft.Extensions.DependencyInjection;

namespace VeltaZa.AI.ImageRecognition;

internal class Plugin
{
    public static void Register(IServiceProvider serviceProvider) =>
        Register(serviceProvider.GetRequiredService<ISystemRegistry>());

    public static void Register(ISystemRegistry registry) =>
        registry.Register<ImageRecognitionAppService>(
            registry.Endpoint<ImageRecognitionAppService>("ImageRecognitionAppService")
                .Operation(service => service.GenerateTags(null), "GenerateTags", "model")
                .Operation(service => service.GenerateTagsByFile(null, null, null),
                    "GenerateTagsByFile", "file", "type", "threshold")
                .Operation(service => service.GetModelDefs(), "GetModelDefs")
        );
}
