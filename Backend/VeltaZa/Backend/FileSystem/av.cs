/*
 * Confirms pending file change records under a scanned directory in batches, running each through
 * the registered change handlers. ConfirmPendingAsync loops: it waits for the startup gate, opens
 * a fresh DI scope and resolves this service from it. It then loads up to 1000 changes, walking
 * from the highest Id downward, and lets that scope's tracker apply and commit them. Loading also
 * fetches the file entries the batch refers to and processes each change against them. Confirming
 * a change builds a context, runs every handler in order and marks the change done. Completing it
 * also bulk-updates the changes recorded as its effects through a stateless session.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using NHibernate;
using NHibernate.Linq;
using Priravio.Data.NHibernate.Repositories;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using VeltaZa.Backend.Search.Contracts;

namespace VeltaZa.Backend.FileSystem
{
    [Obsolete]
    internal partial class FileChangeConfirmService
    {
        private EventQueue<FileChangeEvent> _events;
        private readonly EntityRepository<FileChange> _changes;
        private readonly EntityRepository<FileEntry> _entries;
        /// <summary>
        /// Handlers are copied into an array once, so every confirmation runs the same handlers in
        /// the same order.
        /// </summary>
        private readonly FileChangeHandler[] _handlers;
        private readonly ChangeTargetResolver _targetResolver;
        private readonly FileSystemSettings _settings;
        private readonly ILogger<FileChangeConfirmService> _logger;
        private readonly IServiceScopeFactory _scopeFactory;
        private readonly VolumeService _volumes;
        /// <summary>
        /// Effect queries and bulk status updates go through the stateless session wrapped here,
        /// not through the repositories.
        /// </summary>
        private readonly StatelessQueryRunner _queryRunner;
        private readonly FileIndexService _fileIndex;
        private readonly StartupGate _startupGate;
        /// <summary>
        /// Used to narrow change queries to a directory.
        /// </summary>
        private FileChangeTracker _tracker;

        public FileChangeConfirmService(
            FileSystemSettings settings,
            ChangeTargetResolver targetResolver,
            IEnumerable<FileChangeHandler> handlers,
            EntityRepository<FileEntry> entries,
            EntityRepository<FileChange> changes,
            EventQueue<FileChangeEvent> events,
            ILogger<FileChangeConfirmService> logger,
            IServiceScopeFactory scopeFactory,
            VolumeService volumes,
            IStatelessSession statelessSession,
            FileIndexService fileIndex,
            StartupGate startupGate,
            FileChangeTracker tracker)
        {
            _settings = settings;
            _targetResolver = targetResolver;
            _handlers = handlers.ToArray();
            _entries = entries;
            _changes = changes;
            _events = events;
            _logger = logger;
            _scopeFactory = scopeFactory;
            _volumes = volumes;
            _fileIndex = fileIndex;
            _startupGate = startupGate;
            _tracker = tracker;
            // Wraps the injected stateless session so queries can be built from HQL strings.
            _queryRunner = new NHibernateStatelessQueryRunner(statelessSession);
        }

        /// <summary>分批确认目录下待处理的变更，返回处理的变更数</summary>
        public async Task<int> ConfirmPendingAsync(ScanScope scope, CancellationToken cancellationToken)
        {
            int total = 0;
            long? lastId = null;
            while (!cancellationToken.IsCancellationRequested)
            {
                // Each batch waits for the startup gate, so no batch is loaded before startup
                // reports ready.
                await _startupGate.WaitReadyAsync();
                using (IServiceScope serviceScope = _scopeFactory.CreateScope())
                {
                    // Resolving the service from the new scope gives each batch its own
                    // repositories and session, which are disposed with the scope.
                    List<FileChange> changes = await ScopeResolver.Resolve<FileChangeConfirmService>(serviceScope)
                        .LoadPendingChangesAsync(cancellationToken, scope, lastId, 0, 1000);
                    // An empty or null batch ends the loop. Cancellation also ends it quietly,
                    // returning the count so far.
                    if (changes == null || changes.Count <= 0)
                    {
                        break;
                    }

                    // Batches are sorted by descending Id, so the last item has the smallest Id.
                    // For example, a batch of Ids 5000 to 4001 sets lastId to 4001, and the next
                    // query takes only Ids below 4001.
                    lastId = changes.Last().Id;
                    // The total counts changes loaded, including any whose handlers failed.
                    total += changes.Count;
                    FileChangeTracker tracker = ScopeResolver.Resolve<FileChangeTracker>(serviceScope);
                    await tracker.ApplyAsync(changes);
                    await tracker.CommitAsync();
                }
            }
            return total;
        }

        private async Task<List<FileChange>> LoadPendingChangesAsync(CancellationToken cancellationToken, ScanScope scope, long? lastId, int skip = 0, int take = 1000)
        {
            // The deadline is one hour after the current UTC time, so the filter below admits
            // changes stamped up to an hour ahead.
            DateTime deadline = SystemClock.UtcNow().Add(TimeSpan.FromHours(1));
            IQueryable<FileChange> query = _tracker.FilterByDirectory(((QueryableRepository<FileChange>)_changes).Query(), scope.Directory);
            query = QueryableExtensions.WhereIf(query, lastId.HasValue, x => x.Id < lastId);
            // Only changes in the Waiting, Applied or Deferred states count as pending.
            query = query.Where(x => x.Status == FileChangeStatus.Waiting
                                     || x.Status == FileChangeStatus.Applied
                                     || x.Status == FileChangeStatus.Deferred);
            query = query.Where(x => x.ChangeAtUtc < deadline);

            List<FileChange> changes = await query
                .OrderByDescending(x => x.Id)
                .Skip(skip)
                .Take(take)
                .ToListAsync();

            if (changes == null || changes.Count <= 0)
            {
                return changes;
            }

            // Renames carry a NewPath, so entries are looked up by both the old and the new path.
            IEnumerable<string> paths = changes.Select(x => x.Path)
                .Concat(changes.Where(x => x.NewPath != null).Select(x => x.NewPath));
            IEnumerable<string> fileIds = changes.Select(x => x.FileId);

            List<FileEntry> entries = await ((QueryableRepository<FileEntry>)_entries).Query()
                .Where(x => paths.Contains(x.Path) || fileIds.Contains(x.Id))
                .ToListAsync();

            // ToDictionary throws if two loaded entries share a path or an Id.
            Dictionary<string, FileEntry> entriesByPath = entries.ToDictionary(x => x.Path);
            Dictionary<string, FileEntry> entriesById = entries.ToDictionary(x => x.Id);

            for (int i = 0; i < changes.Count; i++)
            {
                // Unlike the outer loop, cancellation inside a batch throws instead of returning.
                cancellationToken.ThrowIfCancellationRequested();
                await ProcessChangeAsync(changes[i], entriesById, entriesByPath, scope);
            }

            return changes;
        }

        private void MarkDone(FileChange change)
        {
            // An already done change is left alone, so no redundant update is issued.
            if (change.Status == FileChangeStatus.Done)
            {
                return;
            }
            change.Status = FileChangeStatus.Done;
            _changes.Update(change);
        }

        private async Task CompleteEffectsAsync(FileChange change, FileChangeContext context)
        {
            MarkDone(change);
            IQueryable<FileChangeEffect> effects = context.GetEffects();
            if (effects == null)
            {
                return;
            }

            // Effects are read in pages of 1000 by offset. For example, 2500 effects give pages at
            // 0, 1000 and 2000 (the last holding 500), and the empty fourth page ends the loop.
            int pageSize = 1000;
            int skip = 0;
            while (true)
            {
                FileChangeEffect[] page = effects.Skip(skip).Take(pageSize).ToArray();
                if (page.Length == 0)
                {
                    break;
                }

                IEnumerable<long> ids = page.Select(x => x.ChangeId);
                // The Status <> condition skips rows that are already done, so repeated runs
                // update nothing twice.
                await _queryRunner
                    .CreateQuery(string.Concat("update ", typeof(FileChange).FullName, " set Status=:newStatus where Id in (:ids) and Status <> :newStatus"))
                    .SetParameter("newStatus", FileChangeStatus.Done)
                    .SetParameterList("ids", ids)
                    .ExecuteUpdateAsync();
                skip += pageSize;
            }
        }

        private async Task<FileChangeContext> ConfirmChangeAsync(FileChange change, FileEntry entry, FileSystemInfo info, ScanScope scope)
        {
            int? effectCount = change.EffectCount;
            // Effects are queried only when EffectCount is set and nonzero. Otherwise the context
            // gets null, which CompleteEffectsAsync treats as nothing to update.
            IQueryable<FileChangeEffect> effects = effectCount.HasValue && effectCount.Value != 0
                ? FileChangeTracker.QueryEffects(_queryRunner, change)
                : null;

            FileChangeContext context = new FileChangeContext(change, entry, ChangeOrigin.Confirmation, _targetResolver.Resolve(change, scope), effects);
            FileChangeHandler[] handlers = _handlers;
            // With no handlers the context is returned unchanged, and the change is not marked
            // done here.
            if (handlers == null || handlers.Length <= 0)
            {
                return context;
            }

            try
            {
                await RunHandlersAsync(context);
            }
            catch (Exception ex)
            {
                // Handler errors are logged and swallowed. The change then misses the done update
                // in RunHandlersAsync, but the context is still returned.
                _logger.LogError(ex, "Error Confirm change: {Change}, {Message}", change, ex.Message);
                return context;
            }
            return context;
        }

        private async ValueTask RunHandlersAsync(FileChangeContext context)
        {
            FileChange change = context.GetChange();
            FileChangeHandler[] handlers = _handlers;
            for (int i = 0; i < handlers.Length; i++)
            {
                await handlers[i].HandleAsync(context);
            }

            // Only after every handler succeeds is a saved change (nonzero Id) that is not yet
            // done marked done. Its status text is cleared, and the update is flushed at once.
            if (context.GetChange().Id != 0L && change.Status != FileChangeStatus.Done)
            {
                change.Status = FileChangeStatus.Done;
                change.StatusText = null;
                await _changes.UpdateAsync(context.GetChange());
                await _changes.FlushAsync();
            }
        }

        private static bool IsEntryCurrent(FileEntry entry, FileChange change)
        {
            // True when the entry was last written at or after the moment the change was recorded.
            return entry.LastWriteAtUtc >= change.ChangeAtUtc;
        }
    }
}
