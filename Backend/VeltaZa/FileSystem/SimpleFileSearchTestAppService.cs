using System.Diagnostics;
using Microsoft.Extensions.DependencyInjection;

namespace VeltaZa.FileSystem;

/// <summary>api/app/simple-file-search-test/test-perf: times one run of the built file search (FileSearchUseCase).</summary>
internal class SimpleFileSearchTestAppService(IServiceProvider serviceProvider) : ApplicationServiceBase(serviceProvider)
{
    public async Task<SimpleFileSearchTestResult> TestPerf(VeltaZa.Backend.FileSystem.Search.Argument.FileSearchRequest model)
    {
        ArgumentNullException.ThrowIfNull(model);
        var useCase = ActivatorUtilities.CreateInstance<VeltaZa.Backend.FileSystem.UseCase.FileSearchUseCase>(serviceProvider);
        var watch = Stopwatch.StartNew();
        var result = await useCase.Execute(model);
        return new SimpleFileSearchTestResult { ElapsedMilliseconds = watch.ElapsedMilliseconds, Result = result };
    }
}
