using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using NHibernate;
using NHibernate.Linq;
using Priravio.Redux;
using VeltaZa.Backend.FileSystem.Contracts;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// The sources of tz_FileSystemSource in <see cref="FileSystemSourceState"/>: the task "FileSystemSourceLoad" loads them
/// when the program starts (AllSources: every row; Sources: those not being removed), and the registry finds them by id
/// or folder.
/// </summary>
internal class FileSystemSourceRegistry : gh_eval_bg4<FileSystemSourceState>, gh_eval_a1c, gh_eval_ob
{
    private readonly ISessionFactory _sessionFactory;
    private readonly ILogger<FileSystemSourceRegistry> _logger;

    public FileSystemSourceRegistry(gh_eval_bhw dispatcher, ISessionFactory sessionFactory, ILogger<FileSystemSourceRegistry> logger)
        : base(new gh_eval_bg5<FileSystemSourceState>(), dispatcher)
    {
        _sessionFactory = sessionFactory;
        _logger = logger;
    }

    /// <summary>The store of the sources, to which their add and remove outcomes are dispatched (the hub notifications gh_eval_a08).</summary>
    public gh_eval_bhz<FileSystemSourceState> Store => (gh_eval_bhz<FileSystemSourceState>)Root;

    public async IAsyncEnumerable<gh_eval_be8> eval_lw(gh_eval_abb context, gh_eval_be0 options)
    {
        yield return new gh_eval_be7<gh_eval_v4>("FileSystemSourceLoad", gh_eval_bfp.eval_a("加载源文件夹"), async _ =>
        {
            await LoadAsync();
            return default;
        });
    }

    /// <summary>Reads the sources from tz_FileSystemSource into the state.</summary>
    public async Task<FileSystemSourceState> LoadAsync()
    {
        List<FileSystemSource> sources;
        using (var session = _sessionFactory.OpenSession())
        {
            sources = await session.Query<FileSystemSource>().ToListAsync();
        }

        var all = sources.ToImmutableArray();
        _logger.LogInformation("Loaded {SourceCount} sources from tz_FileSystemSource: {Directories}", all.Length,
            string.Join(" | ", all.Select(x => x.Id + ":" + x.Directory)));

        return await Update(_ => new FileSystemSourceState
        {
            AllSources = all,
            Sources = all.Where(x => !IsRemoving(x)).ToImmutableArray()
        });
    }

    public gh_eval_axl[] eval_h()
    {
        return eval_ap().Sources.ToArray();
    }

    public gh_eval_axl eval_c(string directory, bool includeRemoving)
    {
        if (string.IsNullOrEmpty(directory))
        {
            return null;
        }

        var state = eval_ap();
        var sources = includeRemoving ? state.AllSources : state.Sources;
        var path = gh_eval_ac4.eval_d(directory);
        return sources.FirstOrDefault(x => x.Directory != null && gh_eval_ac4.eval_b(gh_eval_ac4.eval_d(x.Directory), path) == 0);
    }

    public gh_eval_axl eval_d(string id)
    {
        return eval_ap().Sources.FirstOrDefault(x => x.Id == id);
    }

    private static bool IsRemoving(FileSystemSource source)
    {
        return source.Status == SyncState.Removing || source.Status == SyncState.Removed;
    }
}
