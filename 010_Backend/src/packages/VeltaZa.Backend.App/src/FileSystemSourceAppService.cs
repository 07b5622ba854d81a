using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using VeltaZa.Backend.FileSystem;

namespace VeltaZa.FileSystem;

/// <summary>
/// api/app/file-system-source: adds a folder as a search source (the built search sources' add); the contract's actions
/// (data folder size, source removal, setup retry) answered by the built FileSystemSource controller.
/// </summary>
internal class FileSystemSourceAppService(IServiceProvider serviceProvider, ISearchSourceService sources) : gh_eval_blg(serviceProvider), IFileSystemSourceAppService
{
    public Task<bool> AddSource(AddSearchSourceInput input)
    {
        ArgumentNullException.ThrowIfNull(input);
        return sources.AddAsync(input);
    }

    [HttpPost, HttpGet]
    public Task<DataDirectorySizeDto> GetDataDirectorySize() => Controller().GetDataDirectorySize();

    [HttpPost]
    public Task<ApiActionResult<object>> RemoveSource([Required][FromBody] RemoveSourceDto model) => Controller().RemoveSource(model);

    [HttpPost]
    public Task<ApiActionResult<object>> RetrySetup([FromBody][Required] RetrySetupDto model) => Controller().RetrySetup(model);

    private VeltaZa.Backend.FileSystem.Controllers.FileSystemSourceController Controller() =>
        ActivatorUtilities.CreateInstance<VeltaZa.Backend.FileSystem.Controllers.FileSystemSourceController>(serviceProvider);
}
