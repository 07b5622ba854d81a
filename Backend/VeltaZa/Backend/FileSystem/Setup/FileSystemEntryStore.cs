using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using NHibernate;
using VeltaZa.FileSystem.FileChange;
using VeltaZa.Backend.FileSystem.FileCrud.Repositories;

namespace VeltaZa.Backend.FileSystem.Setup;

/// <summary>
/// The sources' files and folders as the index has them, in tz_FileSystem (the file entity <c>EntityFileSystem</c>: path, times,
/// size; ids from <see cref="FileSystemIdGenerator"/>): written by the index setup,
/// kept by the change processor, and compared with the folder by the change scan (<see cref="ChangeScan.FileSystemChangeFolderScanner"/>);
/// the folder browse reads the rows of the paths it lists (<c>FileSystemEntryStore</c>).
/// </summary>
internal class FileSystemEntryStore
{
    private readonly ISessionFactory _sessionFactory;
    private readonly FileSystemIdGenerator _ids;

    public FileSystemEntryStore(ISessionFactory sessionFactory, FileSystemIdGenerator ids)
    {
        _sessionFactory = sessionFactory;
        _ids = ids;
    }

    /// <summary>Replaces the source's rows by the files and folders under its folder.</summary>
    public Task ReplaceAsync(FileSystemSource source) => WriteAsync(source.Id, null, FileSystemSourceIndexer.Enumerate(source.Directory));

    /// <summary>The rows of the given paths.</summary>
    public async Task<IList<EntityFileSystem>> GetByPathsAsync(IEnumerable<string> paths)
    {
        var list = paths.ToList();
        if (list.Count == 0)
        {
            return new List<EntityFileSystem>();
        }

        using var session = _sessionFactory.OpenStatelessSession();
        return await FileEntryQueries.GetByPathsAsync(SessionWrapperFactory.WrapStateless(session), list);
    }

    /// <summary>Deletes the source's rows.</summary>
    public Task RemoveAsync(string sourceId) => WriteAsync(sourceId, null, Array.Empty<FileSystemInfo>());

    /// <summary>
    /// Applies changes: the rows of a changed path and of what lies under it go, and what is there now comes in (under its
    /// new path for a rename; nothing for a deletion).
    /// </summary>
    public async Task ApplyAsync(IReadOnlyList<FileSystemChangeItem> changes)
    {
        foreach (var change in changes.Where(x => x.Entry != null))
        {
            var path = change.Context == FileSystemChangeType.Renamed ? change.Name : change.Context == FileSystemChangeType.Deleted ? null : change.Key;
            var now = path == null ? Enumerable.Empty<FileSystemInfo>()
                : Directory.Exists(path) ? FileSystemSourceIndexer.Enumerate(path).Prepend(new DirectoryInfo(path))
                : File.Exists(path) ? new[] { new FileInfo(path) } : Enumerable.Empty<FileSystemInfo>();
            if (change.Context == FileSystemChangeType.Renamed)
            {
                await WriteAsync(change.Entry.Id, change.Key, Enumerable.Empty<FileSystemInfo>());
            }

            await WriteAsync(change.Entry.Id, path ?? change.Key, now);
        }
    }

    // deletes the source's rows (those of the path and under it when one is given), then inserts the entries
    private async Task WriteAsync(string sourceId, string path, IEnumerable<FileSystemInfo> entries)
    {
        using var session = _sessionFactory.OpenStatelessSession();
        using var transaction = session.BeginTransaction();
        var delete = session.CreateSQLQuery("delete from \"tz_FileSystem\" where \"SourceId\" = :sourceId"
                                            + (path == null ? "" : " and (\"Path\" = :path or starts_with(\"Path\", :prefix))"))
            .SetParameter("sourceId", sourceId);
        if (path != null)
        {
            delete.SetParameter("path", path).SetParameter("prefix", path.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar);
        }

        await delete.ExecuteUpdateAsync();
        foreach (var info in entries)
        {
            await session.InsertAsync(new EntityFileSystem(info, _ids.NextId(info is FileInfo ? FileEntryType.File : FileEntryType.Directory), sourceId));
        }

        await transaction.CommitAsync();
    }
}
