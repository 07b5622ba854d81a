using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using NHibernate;
using NHibernate.Linq;
using Priravio.Redux;
using VeltaZa.Backend.AI.FaceRecognition;
using VeltaZa.Backend.AI.Semantic;
using VeltaZa.Backend.FileSystem.Contracts;
using VeltaZa.Backend.FileSystem.Setup;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// The source store (the written half of gh_eval_avc that loads and finds the sources; the setup queue is its half in
/// Setup/): the sources of tz_FileSystemSource in <see cref="FileSystemSourceState"/>: the task "FileSystemSourceLoad"
/// loads them when the program starts (AllSources: every row; Sources: those not being removed), and the store finds them
/// by id or folder.
/// </summary>
internal partial class gh_eval_avc : gh_eval_bg4<gh_eval_a1a>, gh_eval_a1c, gh_eval_ob
{
    private readonly ISessionFactory _sessionFactory;
    private readonly ILogger<gh_eval_avc> _logger;

    /// <param name="runner">The task runner of the setup queue; without it (a store read by a test) nothing is queued.</param>
    public gh_eval_avc(gh_eval_bhw dispatcher, ISessionFactory sessionFactory, FileSystemSourceIndexer indexer, FileSystemEntryStore entries,
        gh_eval_bex runner, ILogger<gh_eval_avc> logger, SemanticIndexingProcessor semantic = null, FaceIndexingProcessor faces = null)
        : base(new gh_eval_bg5<FileSystemSourceState>(), dispatcher)
    {
        _sessionFactory = sessionFactory;
        _logger = logger;
        _indexer = indexer;
        _entries = entries;
        _runner = runner;
        _semantic = semantic;
        _faces = faces;
        if (runner != null)
        {
            AfterChange += OnSourcesChanged;
        }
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
        yield return SetupTask();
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

    /// <summary>
    /// The source of an id for the change scan manager. The start lists its task sources (the manager resumes the scans of the
    /// last stop there) before the task FileSystemSourceLoad has loaded the sources: a source not loaded yet is read from tz_FileSystemSource.
    /// </summary>
    public gh_eval_axl GetSourceOrNull(string id)
    {
        var source = eval_d(id);
        if (source != null)
        {
            return source;
        }

        using var session = _sessionFactory.OpenSession();
        source = session.Get<FileSystemSource>(id);
        return source == null || IsRemoving(source) ? null : source;
    }

    private static bool IsRemoving(FileSystemSource source)
    {
        return source.Status == FileSystemSourceStatus.Removing || source.Status == FileSystemSourceStatus.Removed;
    }
}
