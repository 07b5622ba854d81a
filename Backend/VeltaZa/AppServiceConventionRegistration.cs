/*
 * Registers app services and their callable actions with a convention registry, naming each
 * service and action by string. Each action is tied to a method by a lambda that passes null in
 * place of its arguments, sometimes with a list of parameter names. The one-argument overload
 * takes the registry from the service provider and passes both on to the two-argument overload.
 * TextSpanAppService is registered only when no feature profile provider is available or its
 * profile level is Full. Every other service in the list is registered whatever the profile.
 */
using Microsoft.Extensions.DependencyInjection;
using VeltaZa.AI.Semantic.TextSpan;
using VeltaZa.FileSystem;

namespace VeltaZa;

internal class AppServiceConventionRegistration
{
    /// <summary>
    /// GetRequiredService throws if no IServiceConventionRegistry is registered, so nothing is
    /// added in that case.
    /// </summary>
    public static void Register(IServiceProvider serviceProvider)
    {
        Register(serviceProvider.GetRequiredService<IServiceConventionRegistry>(), serviceProvider);
    }

    public static void Register(IServiceConventionRegistry registry, IServiceProvider serviceProvider)
    {
        // GetService returns null when no provider is registered, and the check below treats that
        // the same as a Full profile.
        var featureProfileProvider = serviceProvider.GetService<IFeatureProfileProvider>();
        // Example: a provider whose profile reports any level other than Full skips this block, so
        // QueryAsync and ForceQueryAsync are not exposed.
        if (featureProfileProvider == null || featureProfileProvider.GetProfile().GetLevel() == FeatureLevel.Full)
        {
            // The string array lists the action's parameter names; actions registered without one
            // pass no names.
            registry.Add(registry.Describe<TextSpanAppService>("TextSpanAppService")
                .WithAction(service => service.QueryAsync(null), "QueryAsync", new[] { "request" })
                .WithAction(service => service.ForceQueryAsync(null), "ForceQueryAsync", new[] { "request" }));
        }

        registry.Add(registry.Describe<FileSystemSourceAppService>("FileSystemSourceAppService")
            .WithAction(service => service.AddSource(null), "AddSource"));

        registry.Add(registry.Describe<ExternalSearchAppService>("ExternalSearchAppService")
            .WithAction(service => service.SearchAsync(null), "SearchAsync")
            .WithAction(service => service.GetAllSearchableDirectoryList(), "GetAllSearchableDirectoryList"));

        registry.Add(registry.Describe<FileSystemPredefinedFilterAppService>("FileSystemPredefinedFilterAppService")
            .WithAction(service => service.Add(null), "Add"));

        registry.Add(registry.Describe<FilePreviewAppService>("FilePreviewAppService")
            .WithAction(service => service.HighlightFileContent(null), "HighlightFileContent")
            .WithAction(service => service.HighlightContentArraySegment(null), "HighlightContentArraySegment")
            .WithAction(service => service.GetFileTextByPath(null), "GetFileTextByPath", new[] { "path" }));

        registry.Add(registry.Describe<FileSystemBrowseAppService>("FileSystemBrowseAppService")
            .WithAction(service => service.GetByDirectory(null), "GetByDirectory"));

        // This use case class is registered under its short type name, just as the app services
        // are.
        registry.Add(registry.Describe<VeltaZa.Backend.FileSystem.UseCase.FileSearchUseCase>("FileSearchUseCase")
            .WithAction(service => service.Execute(null), "Execute", new[] { "request" }));

        registry.Add(registry.Describe<VeltaZa.Backend.AppServices.FileSystem.NtfsFileSearchAppService>("NtfsFileSearchAppService")
            .WithAction(service => service.SearchAsync(null), "SearchAsync", new[] { "filter" }));

        registry.Add(registry.Describe<ApplicationAppService>("ApplicationAppService")
            .WithAction(service => service.GetApplicationVersionInfo(), "GetApplicationVersionInfo"));

        registry.Add(registry.Describe<ConventionActionDiagnosticsAppService>("ConventionActionDiagnosticsAppService")
            .WithAction(service => service.GetConventionAppServiceActions(), "GetConventionAppServiceActions"));

        // SelfTestAppService has four actions; only StartRunAsync and GetRunAsync give parameter
        // names, runId for the latter.
        registry.Add(registry.Describe<SelfTestAppService>("SelfTestAppService")
            .WithAction(service => service.GetAvailableScenarios(), "GetAvailableScenarios")
            .WithAction(service => service.StartRunAsync(null), "StartRunAsync", new[] { "request" })
            .WithAction(service => service.GetRunAsync(null), "GetRunAsync", new[] { "runId" })
            .WithAction(service => service.GetRecentRuns(), "GetRecentRuns"));

        registry.Add(registry.Describe<SimpleFileSearchTestAppService>("SimpleFileSearchTestAppService")
            .WithAction(service => service.TestPerf(null), "TestPerf", new[] { "model" }));

        // Each OCR engine has a stream action that takes "file" and a path action that takes
        // "path".
        registry.Add(registry.Describe<OcrTestAppService>("OcrTestAppService")
            .WithAction(service => service.OcrByPaddleByStream(null), "OcrByPaddleByStream", new[] { "file" })
            .WithAction(service => service.OcrByTesseractStream(null), "OcrByTesseractStream", new[] { "file" })
            .WithAction(service => service.OcrByPaddleByPath(null), "OcrByPaddleByPath", new[] { "path" })
            .WithAction(service => service.OcrByTesseractPath(null), "OcrByTesseractPath", new[] { "path" }));

        // ResolveByPath is the only action here, and it names its parameter "model".
        registry.Add(registry.Describe<ContentResolveTestAppService>("ContentResolveTestAppService")
            .WithAction(service => service.ResolveByPath(null), "ResolveByPath", new[] { "model" }));
    }
}
