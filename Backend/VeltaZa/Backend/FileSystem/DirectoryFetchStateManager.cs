/*
 * Keeps per-item directory-fetch steps in a shared DirectoryFetchProcessResult. Each public method
 * passes the inherited StoreResult a function that copies the current result with a changed States
 * map, and always asks for Notify mode. Resuming also changes the stored item through the
 * NHibernate session before the result is updated.
 */
using System;
using System.Threading.Tasks;
using NHibernate;
using Priravio.Diagnostics;
using VeltaZa.Backend.FileSystem.Contracts;
using VeltaZa.Common.Util.FileExtension;

namespace VeltaZa.Backend.FileSystem;

internal class DirectoryFetchStateManager(
    DirectoryFetchProcessManager m_processManager,
    IProcessStateNotifier notifier,
    ISession db
) : ProcessStateManager<DirectoryFetchProcessResult>(m_processManager, notifier) {
    /// <summary>
    /// Wraps the new state in a DirectoryFetchStep and adds it under the state's Id.
    /// </summary>
    public async Task<DirectoryFetchProcessResult> AddAsync(DirectoryFetchState itemState) {
        return await StoreResult(
            x => {
                return x with {
                    States = x.States.Add(itemState.Id, new DirectoryFetchStep(itemState)),
                };
            },
            ResultStoreMode.Notify
        );
    }

    /// <summary>
    /// Replaces any step under the item's Id with SetItem, and passes options built from the same
    /// item along with the change.
    /// </summary>
    public async Task<DirectoryFetchProcessResult> UpdateAsync(IDirectoryFetchState itemState) {
        return await StoreResult(
            new DirectoryFetchStateOptions(itemState),
            x => {
                return x with {
                    States = x.States.SetItem(itemState.Id, new DirectoryFetchStep(itemState)),
                };
            },
            ResultStoreMode.Notify
        );
    }

    /// <summary>
    /// Drops the step under this id from the States map.
    /// </summary>
    public async Task<DirectoryFetchProcessResult> RemoveAsync(string id) {
        return await StoreResult(
            x => {
                return x with {
                    States = x.States.Remove(id),
                };
            },
            ResultStoreMode.Notify
        );
    }

    public async Task<DirectoryFetchProcessResult> ResumeFromFailAsync(
        string id,
        FetchAppInfo app
    ) {
        // Loads the persisted item by id, and the assertion below requires that it is in Fail
        // status.
        var itemState = await db.GetAsync<DirectoryFetchState>(id);
        Assertion.Assert(
            itemState.Status == ProcessStatus.Fail,
            message: "itemState.Status == ProcessStatus.Fail"
        );
        itemState.Status = ProcessStatus.Pause;
        await db.UpdateAsync(itemState);

        // Flushes so that the Pause status is written to the database before the result is stored
        // and notified.
        await db.FlushAsync();

        return await StoreResult(
            new DirectoryFetchProcessOptions(ProcessStatus.Pause, app, itemState.Id),
            x => {
                return x with {
                    States = x.States.SetItem(itemState.Id, new DirectoryFetchStep(itemState)),
                };
            },
            ResultStoreMode.Notify
        );
    }

    /// <summary>
    /// Accepts only items already marked Completed, and stores their step with options that carry
    /// Completed, the app and the item's Id.
    /// </summary>
    public async Task<DirectoryFetchProcessResult> CompleteAsync(
        IDirectoryFetchState itemState,
        FetchAppInfo app
    ) {
        Assertion.Assert(
            itemState.Status == ProcessStatus.Completed,
            message: "itemState.Status == ProcessStatus.Completed"
        );
        return await StoreResult(
            new DirectoryFetchProcessOptions(ProcessStatus.Completed, app, itemState.Id),
            x => {
                return x with {
                    States = x.States.SetItem(itemState.Id, new DirectoryFetchStep(itemState)),
                };
            },
            ResultStoreMode.Notify
        );
    }
}
