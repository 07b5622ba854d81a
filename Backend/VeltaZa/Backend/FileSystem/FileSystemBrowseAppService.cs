/*
 * Lists the drive roots or a directory's contents as FileItem values, adding a stored entry's id
 * and source id wherever a stored record has the same path. With no directory given, it pairs
 * drive roots with records from a session query. Otherwise it enumerates the directory by pattern,
 * recursion option and entry type, fetches stored records for those full paths, and Enumerate
 * joins the two by path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NHibernate;
using VeltaZa.Backend.FileSystem.Contracts;
using VeltaZa.Backend.FileSystem.Setup;
using VeltaZa.Backend.FileSystem.FileCrud.Repositories;

namespace VeltaZa.Backend.FileSystem;

class FileSystemBrowseAppService(
    IServiceProvider serviceProvider,
    VolumeService uowMgr,
    PathHasher pathHasher,
    IFileSystemSourceRegistry backend,
    FileSystemEntryStore autoCompleteHandler,
    IObjectMapper suggestionsQueryHandler,
    IStatelessSession session
) : ApplicationServiceBase(serviceProvider), IFileSystemBrowseAppService
{
    private readonly PathHasher pathHasher = pathHasher;
    private readonly IFileSystemSourceRegistry backend = backend;
    [NonSerialized] private string? directory;
    private FileSystemEntryStore autoCompleteHandler = autoCompleteHandler;
    private Priravio.Data.ISession session = SessionWrapperFactory.WrapStateless(session);
    private IObjectMapper suggestionsQueryHandler = suggestionsQueryHandler;

    public IEnumerable<FileItem> GetByDirectory(FileSystemBrowseQuery query)
    {
        var directory = query?.Directory;

        if (directory == null)
        {
            // ToDictionary throws if two records share a path under PathComparer.
            var sessions = FileEntryQueries.QueryWithoutDirectory(session).ToDictionary(x => x.Path, FilePathHelper.PathComparer);
            var drives = DriveInfo.GetDrives().Select(x => new DirectoryInfo(x.Name));
            // Enumerate is an iterator, so items are built only as the caller iterates.
            return Enumerate(drives, sessions);
        }

        var directoryInfo = new DirectoryInfo(directory);

        var fsType = query.FileSystemType;
        var searchPattern = query.SearchPattern ?? "*";
        // Defaults to the top directory only, with "*" as the pattern on the line above.
        var recursive = query.SearchOption ?? SearchOption.TopDirectoryOnly;

        // A null type and eval_l2 both list files and directories, eval_m2 only directories,
        // eval_n2 only files, and any other value throws.
        IEnumerable<FileSystemInfo> fileSystems = fsType switch
        {
            null => directoryInfo.EnumerateFileSystemInfos(searchPattern, recursive),
            FileEntryType.eval_l2 => directoryInfo.EnumerateFileSystemInfos(searchPattern, recursive),
            FileEntryType.eval_m2 => directoryInfo.EnumerateDirectories(searchPattern, recursive),
            FileEntryType.eval_n2 => directoryInfo.EnumerateFiles(searchPattern, recursive),
            _ => throw new ArgumentOutOfRangeException(),
        };

        // Materialized once, so the same entries feed the path lookup and the results without a
        // second disk scan.
        var array = fileSystems.ToArray();
        
        // Blocks synchronously on the async lookup.
        var sessionFilesUsingSqlServerFullText = autoCompleteHandler.GetByPathsAsync(array.Select(x => x.FullName)).GetAwaiter().GetResult();

        // A null result becomes an empty map with the same comparer, so every item gets null ids.
        var mapByPath = sessionFilesUsingSqlServerFullText?.ToDictionary(x => x.Path, FilePathHelper.PathComparer)
                        ?? new Dictionary<string, EntityFileSystem>(FilePathHelper.PathComparer);

        return Enumerate(array, mapByPath);
    }

    private IEnumerable<FileItem> Enumerate(IEnumerable<FileSystemInfo> infos, Dictionary<string, EntityFileSystem> map)
    {
        foreach (var info in infos)
        {
            string key = info.FullName;

            // Matches on FullName through the map's PathComparer; with no match, both ids stay
            // null.
            if (!map.TryGetValue(key, out var entry))
            {
                yield return FileItemExtensions.FromFileSystemInfo(info, null, null);
                continue;
            }

            yield return FileItemExtensions.FromFileSystemInfo(info, entry.Id, entry.SourceId);
        }
    }
}
