/*
 * Gives read access to every configured file system source by loading the whole source table from
 * the shared store on each call, with no caching here.
 */
using System.Collections.Generic;
using Study.Backend.FileSystem.Contracts.Source;

namespace Study.Backend.FileSystem.FileSystem.Source;

internal class FileSystemSourceService
{
    private readonly FileSystemSourceStore sourceStore;

    public FileSystemSourceService(FileSystemSourceStore sourceStore)
    {
        this.sourceStore = sourceStore;
    }

    public IList<FileSystemSourceInfo> GetAll()
    {
        return sourceStore.GetSourceTable().LoadAll();
    }
}
