using Microsoft.Extensions.Logging;
using Priravio.Extension.Service;

namespace VeltaZa.Backend.FileSystem.Impl;

/// <summary>What every index service holds: the file system, the path and index options, the drives and a log.</summary>
internal abstract class IndexServiceBase
{
    protected readonly IFileSystem FileSystem;
    protected readonly PathOptionProvider PathOptions;
    protected readonly IndexOptionProvider IndexOptions;
    protected readonly ILazyService<IDriveInfoEnumService> Drives;
    protected readonly ILogger Logger;

    protected IndexServiceBase(IFileSystem fileSystem, PathOptionProvider pathOptions, IndexOptionProvider indexOptions,
        ILazyService<IDriveInfoEnumService> drives, ILogger logger)
    {
        FileSystem = fileSystem;
        PathOptions = pathOptions;
        IndexOptions = indexOptions;
        Drives = drives;
        Logger = logger;
    }
}
