/*
 * Tracks the setup progress of each file-system root in two places: a SetupIndexRecord row reached
 * through NHibernate sessions, and an in-memory model held by the base state manager. States are
 * keyed by a setup key built from the root id. Most changing methods first load or build the
 * record, then write and flush it, and only then swap in a cloned model through UpdateStateAsync
 * with a change kind. Subscribers therefore see a change only after it is stored. Counters come in
 * two kinds: committed Done and Fail counts, and transient Processing counts that status changes
 * and committed batches reset to zero.
 */
using NHibernate;
using NHibernate.Linq;
using VeltaZa.Backend.Application.Setup;
using VeltaZa.Backend.Common;
using VeltaZa.Backend.Data;
using VeltaZa.Backend.Indexing.Common;

namespace VeltaZa.Backend.Indexing.Setup;

internal class FileSystemRootSetupStateManager : BaseStateManager<FileSystemRootSetupStateModel>, IRootSetupStateManager
{
    private readonly IStatelessSession statelessSession;
    private readonly IFileSystemDocumentRepository documentRepository;
    private readonly ISession session;

    public FileSystemRootSetupStateManager(
        IFileSystemRootSetupStateStore store,
        IStateDispatcher dispatcher,
        IStatelessSession statelessSession,
        IFileSystemDocumentRepository documentRepository,
        ISession session) : base(store, dispatcher)
    {
        this.statelessSession = statelessSession;
        this.documentRepository = documentRepository;
        this.session = session;
        // Manual flush mode means this session writes only at the explicit FlushAsync calls below,
        // so each record change reaches the database at a known point before the model is updated.
        session.FlushMode = FlushMode.Manual;
    }

    public async Task<FileSystemRootSetupState> CreateAsync(FileSystemRoot root)
    {
        var keyStr = FileSystemSetupKnownPath.GetSetupStateKey(root.Id);
        var setupStateOld = this.GetState().SetupStates.Get(keyStr);
        // A second create for the same root counts as a programming error, and the assertion runs
        // before any record is saved.
        Priravio.Diagnostics.Assertion.Assert(setupStateOld == null, $"SetupIndex state already exists for '{root.Id}'");

        var state = new FileSystemRootSetupState(keyStr, root.Id, ProcessStatus.None);
        // The record is saved and flushed before the model gains the entry, so no observer sees a
        // state that has no row behind it.
        this.session.Save(new SetupIndexRecord(state));
        await this.session.FlushAsync();

        await this.UpdateStateAsync(x =>
        {
            var newState = x.Clone();
            newState.SetupStates = x.SetupStates.Add(state.Id, state);
            return newState;
        }, StateChangeKind.Added);

        return state;
    }

    public async Task<FileSystemRootSetupState> GetOrCreateAsync(FileSystemRoot root)
    {
        var keyStr = FileSystemSetupKnownPath.GetSetupStateKey(root.Id);
        // Only the in-memory model is consulted here, so a stored record with no model entry still
        // leads to CreateAsync.
        var setupState = this.GetState().SetupStates.Get(keyStr);
        if (setupState == null)
        {
            return await this.CreateAsync(root);
        }

        return setupState;
    }

    public async Task<FileSystemRootSetupState> TryRefreshCountAsync(FileSystemRoot root)
    {
        var keyStr = FileSystemSetupKnownPath.GetSetupStateKey(root.Id);
        var setupState = this.GetState().SetupStates.Get(keyStr);
        if (setupState != null)
        {
            return await this.RefreshCountAsync(root, setupState);
        }

        // Null tells the caller the root has no setup state; unlike GetOrCreateAsync, nothing is
        // created.
        return null;
    }

    public async Task<FileSystemRootSetupState> RefreshCountAsync(FileSystemRoot root, FileSystemRootSetupState state)
    {
        // A setup in Processing status is returned unchanged, without reading the database or
        // recounting.
        if (state != null && state.Status == ProcessStatus.Processing)
        {
            return state;
        }

        var record = await this.session.GetAsync<SetupIndexRecord>(state.Id);
        if (record == null)
        {
            // A missing record is taken to mean the setup was removed, so the caller's operation
            // is cancelled instead of recounting.
            throw new OperationCanceledException($"SourceIndexSetupCancelled '{state.Id}', '{root.Directory}'");
        }

        var countTotal = await this.documentRepository.GetDocumentTotalCountAsync(root, null, this.statelessSession);
        var lastFileId = state.LastBatch?.FileId;
        // With no last batch, every document counts as remaining; otherwise the same count query
        // runs with the last batch's FileId as its second argument.
        var countRemain = lastFileId == null
            ? countTotal
            : await this.documentRepository.GetDocumentTotalCountAsync(root, lastFileId, this.statelessSession);

        // When neither count changed, the write and the state notification are both skipped.
        if (countTotal == state.TotalCount && countRemain == state.RemainCount)
        {
            return state;
        }

        // The model state is cloned rather than mutated, because the current model still holds the
        // old instance.
        var record2 = state.Clone();
        record2.TotalCount = countTotal;
        record2.RemainCount = countRemain;

        record.TotalCount = record2.TotalCount;
        record.RemainCount = record2.RemainCount;
        this.session.Update(record);
        await this.session.FlushAsync();

        await this.UpdateStateAsync(x =>
        {
            var newState = x.Clone();
            newState.SetupStates = x.SetupStates.SetItem(record2.Id, record2);
            return newState;
        }, StateChangeKind.Changed);

        return record2;
    }

    public Task<FileSystemRootSetupState> ResumeAsync(FileSystemRoot root, FileSystemRootSetupState state)
    {
        return this.UpdateStatusAsync(root, state, ProcessStatus.Ready);
    }

    public Task<FileSystemRootSetupState> ResumeFromFailAsync(FileSystemRoot root, FileSystemRootSetupState record)
    {
        Priravio.Diagnostics.Assertion.Assert(record.Status == ProcessStatus.Fail);
        return this.UpdateStatusAsync(root, record, ProcessStatus.Ready);
    }

    public Task<FileSystemRootSetupState> StartAsync(FileSystemRoot root, FileSystemRootSetupState state)
    {
        return this.UpdateStatusAsync(root, state, ProcessStatus.Processing);
    }

    private async Task<FileSystemRootSetupState> UpdateStatusAsync(FileSystemRoot root, FileSystemRootSetupState state, ProcessStatus status)
    {
        var setupStateOld = state;
        var record = await this.session.GetAsync<SetupIndexRecord>(state.Id);
        // If the stored status already matches, nothing is written; the assertion accepts a model
        // state still at None or already at the target status.
        if (record.Status == status)
        {
            Priravio.Diagnostics.Assertion.Assert(setupStateOld.Status == ProcessStatus.None || setupStateOld.Status == status);
            return setupStateOld;
        }

        record.Status = status;
        // Leaving Fail clears the status text, while a move to Fail keeps the text already on the
        // record.
        record.StatusText = status == ProcessStatus.Fail ? record.StatusText : null;
        this.session.Update(record);
        await this.session.FlushAsync();

        var record2 = setupStateOld.Clone();
        // A status change resets the transient processing counters but keeps the committed Done
        // and Fail counts.
        record2.ProcessingDoneCount = 0;
        record2.ProcessingFailCount = 0;
        record2.Status = status;
        if (status != ProcessStatus.Fail)
        {
            record2.StatusText = null;
        }

        // This overload also passes an action object describing the transition (root, new status,
        // prior state) along with the reducer.
        await this.UpdateStateAsync(new FileSystemRootSetupStatusAction(root, status, state), x =>
        {
            var newState = x.Clone();
            newState.SetupStates = x.SetupStates.SetItem(record2.Id, record2);
            return newState;
        }, StateChangeKind.Changed);

        return record2;
    }

    public async Task<FileSystemRootSetupState> FailAsync(FileSystemRoot root, string statusText)
    {
        // GetOrCreateAsync lets a root that was never set up still end with a stored record in
        // Fail status.
        var setupState = await this.GetOrCreateAsync(root);

        var record = await this.session.GetAsync<SetupIndexRecord>(setupState.Id);
        record.Status = ProcessStatus.Fail;
        record.StatusText = statusText;
        this.session.Update(record);
        await this.session.FlushAsync();

        var record2 = setupState.Clone();
        record2.ProcessingDoneCount = 0;
        record2.ProcessingFailCount = 0;
        record2.Status = ProcessStatus.Fail;
        record2.StatusText = statusText;

        await this.UpdateStateAsync(new FileSystemRootSetupFailAction(root, record2.Id, record2), x =>
        {
            var newState = x.Clone();
            newState.SetupStates = x.SetupStates.SetItem(record2.Id, record2);
            return newState;
        }, StateChangeKind.Changed);

        return record2;
    }

    public async Task<FileSystemRootSetupState> AddProgressAsync(FileSystemRootSetupProgress progress)
    {
        // Progress builds on the state carried by the progress object, not on the current model,
        // and it is not written to the database; only CommitBatchAsync persists counts.
        var setupStateOld = progress.GetState();

        var record2 = setupStateOld.Clone();
        // For example, ProcessingDoneCount 10 plus a progress done count of 5 gives 15.
        record2.ProcessingDoneCount = setupStateOld.ProcessingDoneCount + progress.GetCounts().GetDoneCount();
        record2.ProcessingFailCount = setupStateOld.ProcessingFailCount + progress.GetCounts().GetFailCount();

        await this.UpdateStateAsync(x =>
        {
            var newState = x.Clone();
            newState.SetupStates = x.SetupStates.SetItem(record2.Id, record2);
            return newState;
        }, StateChangeKind.Changed);

        return record2;
    }

    public async Task<FileSystemRootSetupState> CommitBatchAsync(FileSystemRootSetupBatchDone batch)
    {
        var setupStateOld = batch.GetState();
        var doneCount = setupStateOld.DoneCount + batch.GetCounts().GetDoneCount();

        var record2 = setupStateOld.Clone();
        record2.ProcessingDoneCount = 0;
        record2.ProcessingFailCount = 0;
        record2.DoneCount = setupStateOld.DoneCount + batch.GetCounts().GetDoneCount();
        record2.FailCount = setupStateOld.FailCount + batch.GetCounts().GetFailCount();
        // Remaining is total minus the new done count, so failures do not lower it. For example,
        // total 100, done 40 and a batch done count of 10 give DoneCount 50 and RemainCount 50.
        record2.RemainCount = setupStateOld.TotalCount - doneCount;
        record2.Last = batch.GetLast();
        record2.LastBatch = batch.GetLastBatch();

        // The stored record mirrors every field computed on the clone, including the reset
        // processing counters and the last-batch marker that RefreshCountAsync later counts from.
        var record = await this.session.GetAsync<SetupIndexRecord>(record2.Id);
        record.ProcessingDoneCount = 0;
        record.ProcessingFailCount = 0;
        record.DoneCount = record2.DoneCount;
        record.FailCount = record2.FailCount;
        record.RemainCount = record2.RemainCount;
        record.Last = record2.Last;
        record.LastBatch = record2.LastBatch;

        await this.session.UpdateAsync(record);
        await this.session.FlushAsync();

        await this.UpdateStateAsync(x =>
        {
            var newState = x.Clone();
            newState.SetupStates = x.SetupStates.SetItem(record2.Id, record2);
            return newState;
        }, StateChangeKind.Changed);

        return record2;
    }

    public async Task<FileSystemRootSetupStateModel> RemoveAsync(string key)
    {
        // Only the model entry is dropped; the SetupIndexRecord row stays in the database.
        return await this.UpdateStateAsync(x =>
        {
            var newState = x.Clone();
            newState.SetupStates = x.SetupStates.Remove(key);
            return newState;
        }, StateChangeKind.Changed);
    }

    public async Task<SetupIndexStateBase> UpdateCountAsync(FileSystemRoot root, int? totalCount, int? remainCount)
    {
        // The record is found by SourceId through the stateless session rather than by setup key,
        // and only while Processing may its counts change.
        var record = await this.statelessSession.Query<SetupIndexRecord>().FirstOrDefaultAsync(x => x.SourceId == root.Id);
        if (record == null)
        {
            throw new OperationCanceledException($"Could not get IndexState for Source '{root.Id}', '{root.Directory}'");
        }

        if (record.Status != ProcessStatus.Processing)
        {
            throw new OperationCanceledException($"Could not update count, invalid IndexState '{record.Status}' for Source '{root.Id}', '{root.Directory}'");
        }

        var countTotal = await this.documentRepository.GetDocumentTotalCountAsync(root, null, this.statelessSession);
        record.TotalCount = countTotal;
        // DoneCount grows by the gap between the passed counts, with nulls treated as zero. For
        // example, totalCount 30 and remainCount 12 add 18.
        record.DoneCount += totalCount.GetValueOrDefault() - remainCount.GetValueOrDefault();

        await this.statelessSession.UpdateAsync(record);
        // FlushBatchAsync sends the stateless session's batched update, since that session does
        // not take part in the manual flush of the other one.
        await this.statelessSession.FlushBatchAsync();

        await this.UpdateStateAsync(x =>
        {
            // The indexer needs a model entry under record.Id. Only the total and done counts are
            // copied, so the model's RemainCount is left as it was.
            var setupState = x.SetupStates[record.Id].Clone();
            setupState.TotalCount = record.TotalCount;
            setupState.DoneCount = record.DoneCount;

            var newState = x.Clone();
            newState.SetupStates = x.SetupStates.SetItem(record.Id, setupState);
            return newState;
        }, StateChangeKind.Changed);

        // The stored record itself is returned, not the model state.
        return record;
    }
}
