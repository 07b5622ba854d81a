using Microsoft.Extensions.DependencyInjection;
using InsightFace.FaceRecognition;
using Priravio.AspNetCore.Mvc.Conventions;
using Priravio.Extensions;
using Priravio.Modularity;
using Priravio.Utilities;

namespace VeltaZa.Backend;

/// <summary>
/// Face recognition in the back end: the face predictor extensions built into the program (InsightFace over ONNX) are
/// loaded the way the extension loader loads the extension folders, and the face app service
/// (<c>api/app/face-recognition/*</c>) is published by the service convention; the face step of the indexing
/// (FaceIndexingProcessor) finds the faces of the pictures of a source with face recognition on.
/// </summary>
[DependsOn(typeof(MvcConventionsModule))]
internal class FaceRecognitionStartupModule : PriravioModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        base.ConfigureServices(context);
        var services = context.Services;
        new ExtensionLoader(new List<ExtensionDescriptor> { new(typeof(InsightFaceExtension), false) })
            .Initialize(services, services.GetLogger());
        services.AddSingleton<VeltaZa.Backend.AI.FaceRecognition.FaceIndexingProcessor>();
    }
}
