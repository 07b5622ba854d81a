using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using VeltaZa.Backend.FileSystem;
using VeltaZa.Backend.FileSystem.Domain.Model.Destination;

namespace VeltaZa.FileSystem;

/// <summary>
/// api/app/file-system-source: adds a folder as a search source (the built search sources' add; as the face self-test's
/// ISourceAppService, with the source's content options and file filter, answering the source); the contract's actions
/// (data folder size, source removal, setup retry) answered by the built FileSystemSource controller.
/// </summary>
internal class FileSystemSourceAppService(IServiceProvider serviceProvider, ISearchSourceService sources)
    : ApplicationServiceBase(serviceProvider), IFileSystemSourceAppService, VeltaZa.Backend.App.SelfTests.ISourceAppService
{
    public Task<bool> AddSource(AddSearchSourceInput input)
    {
        ArgumentNullException.ThrowIfNull(input);
        return sources.AddAsync(input);
    }

    // its own route: by the convention it would be AddSource's (POST .../source)
    [HttpPost("api/app/file-system-source/create-source")]
    public async Task<SourceDto> CreateSourceAsync([FromBody] VeltaZa.Backend.App.SelfTests.CreateSourceInput input)
    {
        var directory = input.SourceInfo.Directory;
        await AddSource(new AddSearchSourceInput
        {
            Path = directory,
            ContentResolveOptions = input.SourceInfo.ContentResolveOptions,
            CustomFileFilter = input.CustomFileFilter,
        });
        return (await sources.GetAllAsync()).FirstOrDefault(source => source.Path == System.IO.Path.GetFullPath(directory));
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
