/*
 * Adds a custom filter entry by checking the submitted expression, mapping it to a stored entity
 * with a new id and creation time, and saving it through the repository's immediate add before
 * mapping it back for the caller.
 */
using System;
using System.Threading.Tasks;

namespace VeltaZa.Backend.FileSystem.Services;

internal class FileSystemIgnoreAppService : RemoteApplicationService
{
    private readonly IFileSystemIgnoreRepository _repository;

    public FileSystemIgnoreAppService(System.IServiceProvider serviceProvider, IFileSystemIgnoreRepository repository)
        : base(serviceProvider)
    {
        _repository = repository;
    }

    public async Task<CustomFilterModel> AddAsync(CustomFilterModel input)
    {
        // Blank or whitespace-only expressions are rejected before any mapping or saving.
        if (string.IsNullOrWhiteSpace(input.Expression))
        {
            throw CreateBusinessException(Localize("非法提交"));
        }

        var fileSystemIgnore = objectMapper.Map<CustomFilterModel, FileSystemIgnore>(input);
        // The "N" format gives 32 hex digits with no hyphens.
        fileSystemIgnore.Id = Guid.NewGuid().ToString("N");
        fileSystemIgnore.CreatedAt = DateTimeCheck.Require(DomainClock.UtcNow(), "CreatedAt");
        var changes = new FileSystemIgnoreChanges();
        changes.Add(fileSystemIgnore);
        await _repository.AddImmediateAsync(changes);
        return objectMapper.Map<FileSystemIgnore, CustomFilterModel>(fileSystemIgnore);
    }
}
