/*
 * Creates volume records for folders and runs an indexing pass over them. Creation names the
 * volume from the folder, builds it on the folder's directory, calls its a method, registers it
 * with the repository, awaits the repository's eval_a1, and then notifies listeners. Indexing
 * builds a gh_eval_a1s from the folder, volume, options and the injected stores, session, logger
 * and scheduler, and awaits its eval_b. The folder-and-options overload chains creation and
 * indexing. A separate overload fetches an existing volume by id from the repository.
 */
using Microsoft.Extensions.Logging;
using NHibernate;
using VeltaZa.Backend.Data;
using VeltaZa.Backend.FileSystem.Contracts;
using VeltaZa.Backend.Ipf;
using VeltaZa.Backend.Search;

namespace VeltaZa.Backend.FileSystem;

internal class gh_eval_a1t
{
    private readonly gh_eval_ack<gh_eval_axe> _volumeRepository;
    private readonly gh_eval_asf _volumeNotifier;
    private readonly ISession _session;
    private IStatelessSession _statelessSession;
    private readonly gh_eval_avt _indexStore;
    private readonly gh_eval_ax8 _contentStore;
    private readonly gh_eval_bg _settings;
    private readonly ILogger<gh_eval_a1t> _logger;
    private readonly gh_eval_qc _searchIndex;
    private readonly gh_eval_awm _mediaStore;
    private gh_eval_gg _scheduler;

    public gh_eval_a1t(gh_eval_ack<gh_eval_axe> volumeRepository, gh_eval_asf volumeNotifier, gh_eval_avt indexStore, gh_eval_ax8 contentStore, ISession session, gh_eval_bg settings, ILogger<gh_eval_a1t> logger, gh_eval_qc searchIndex, gh_eval_awm mediaStore, gh_eval_gg scheduler, IStatelessSession statelessSession)
    {
        _volumeRepository = volumeRepository;
        _volumeNotifier = volumeNotifier;
        _indexStore = indexStore;
        _contentStore = contentStore;
        _session = session;
        _settings = settings;
        _logger = logger;
        _searchIndex = searchIndex;
        _mediaStore = mediaStore;
        _scheduler = scheduler;
        _statelessSession = statelessSession;
    }

    /// <summary>
    /// Fetches an existing volume through the repository's eval_q7 and does not run indexing.
    /// </summary>
    public Task<gh_eval_axe> eval_a(string id, gh_eval_bet options)
    {
        return _volumeRepository.eval_q7(id);
    }

    /// <summary>
    /// Each call creates a new volume through eval_a(folder) before indexing it, so calling it
    /// twice for one folder yields two volumes.
    /// </summary>
    public async Task<gh_eval_axe> eval_a(gh_eval_axl folder, gh_eval_bet options)
    {
        gh_eval_axe volume = await eval_a(folder);

        return await eval_a(folder, volume, options);
    }

    public async Task<gh_eval_axe> eval_a(gh_eval_axl folder, gh_eval_axe volume, gh_eval_bet options)
    {
        // A new indexer is built per call, so no indexer state carries over between runs.
        gh_eval_a1s indexer = new gh_eval_a1s(folder, volume, options, _session, _volumeNotifier, _contentStore, _indexStore, _settings, _logger, _searchIndex, _mediaStore, _scheduler);

        await indexer.eval_b();

        // The caller gets back the same volume instance it passed in, once eval_b has completed.
        return volume;
    }

    public Task<gh_eval_axe> eval_a(gh_eval_axl folder)
    {
        // The folder's own Directory becomes the volume's directory.
        return eval_a(folder, folder.Directory);
    }

    private async Task<gh_eval_axe> eval_a(gh_eval_axl folder, string directory)
    {
        string name = gh_eval_avv.eval_a(folder);

        // The same directory string is used both as the volume's path and to construct its
        // gh_eval_ax2.
        var volume = new gh_eval_axe(name, folder.Id, directory, new gh_eval_ax2(directory), default);

        volume.a();

        _volumeRepository.rd(volume);

        // Notification waits for this call to finish. If eval_a1 throws, the notifier is never
        // reached.
        await _volumeRepository.eval_a1();

        await _volumeNotifier.eval_a(volume);

        return volume;
    }
}
