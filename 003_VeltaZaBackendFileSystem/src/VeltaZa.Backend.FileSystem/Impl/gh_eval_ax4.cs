using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NHibernate;

namespace VeltaZa.Backend.FileSystem;

class FileSystemBrowseAppService(
    IServiceProvider serviceProvider,
    gh_eval_a1j uowMgr,
    gh_eval_a3c pathHasher,
    gh_eval_a1c backend,
    gh_eval_aww autoCompleteHandler,
    gh_eval_xo suggestionsQueryHandler,
    IStatelessSession session
) : gh_eval_blg(serviceProvider), gh_eval_ayj
{
    private readonly gh_eval_a3c pathHasher = pathHasher;
    private readonly gh_eval_a1c backend = backend;
    [NonSerialized] private string? directory;
    private gh_eval_aww autoCompleteHandler = autoCompleteHandler;
    private gh_eval_bkg session = gh_eval_bky.eval_a(session);
    private gh_eval_xo suggestionsQueryHandler = suggestionsQueryHandler;

    public IEnumerable<gh_eval_awl> GetByDirectory(gh_eval_ax3 query)
    {
        var directory = query?.Directory;

        if (directory == null)
        {
            var sessions = gh_eval_awn.QueryWithoutDirectory(session).ToDictionary(x => x.Path, gh_eval_ac4.eval_e);
            var drives = DriveInfo.GetDrives().Select(x => new DirectoryInfo(x.Name));
            return Enumerate(drives, sessions);
        }

        var directoryInfo = new DirectoryInfo(directory);

        var fsType = query.FileSystemType;
        var searchPattern = query.SearchPattern ?? "*";
        var recursive = query.SearchOption ?? SearchOption.TopDirectoryOnly;

        IEnumerable<FileSystemInfo> fileSystems = fsType switch
        {
            null => directoryInfo.EnumerateFileSystemInfos(searchPattern, recursive),
            gh_eval_ok.eval_l2 => directoryInfo.EnumerateFileSystemInfos(searchPattern, recursive),
            gh_eval_ok.eval_m2 => directoryInfo.EnumerateDirectories(searchPattern, recursive),
            gh_eval_ok.eval_n2 => directoryInfo.EnumerateFiles(searchPattern, recursive),
            _ => throw new ArgumentOutOfRangeException(),
        };

        var array = fileSystems.ToArray();
        
        var sessionFilesUsingSqlServerFullText = autoCompleteHandler.eval_a(array.Select(x => x.FullName)).GetAwaiter().GetResult();

        var mapByPath = sessionFilesUsingSqlServerFullText?.ToDictionary(x => x.Path, gh_eval_ac4.eval_e)
                        ?? new Dictionary<string, gh_eval_awk>(gh_eval_ac4.eval_e);

        return Enumerate(array, mapByPath);
    }

    private IEnumerable<gh_eval_awl> Enumerate(IEnumerable<FileSystemInfo> infos, Dictionary<string, gh_eval_awk> map)
    {
        foreach (var info in infos)
        {
            string key = info.FullName;

            if (!map.TryGetValue(key, out var entry))
            {
                yield return gh_eval_awo.eval_a(info, null, null);
                continue;
            }

            yield return gh_eval_awo.eval_a(info, entry.Id, entry.SourceId);
        }
    }
}
