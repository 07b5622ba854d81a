using Microsoft.Extensions.DependencyInjection;
using VeltaZa.Backend.FileSystem;

namespace VeltaZa.FileSystem;

/// <summary>api/app/file-system-predefined-filter/add: adds an ignore rule (the built file-system-ignore app service's add).</summary>
internal class FileSystemPredefinedFilterAppService(IServiceProvider serviceProvider) : ApplicationServiceBase(serviceProvider)
{
    public Task<CustomFilterModel> Add(CustomFilterModel input)
    {
        ArgumentNullException.ThrowIfNull(input);
        return ActivatorUtilities.CreateInstance<VeltaZa.Backend.FileSystem.Services.FileSystemIgnoreAppService>(serviceProvider).AddAsync(input);
    }
}
