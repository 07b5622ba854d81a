/*
 * Tracks directory change scans in two places: an immutable in-memory state passed through the
 * base class's Dispatch, and ChangeDetect rows stored through an NHibernate session. Each public
 * method hands Dispatch an event and a lambda that returns a new state record built with `with`.
 * The scan-lifecycle handlers write the database row and flush inside that lambda before returning
 * the new state. A scan is created with the ScanRequest handler, which persists it as Pending,
 * then moves to InProgress through ScanStarted and to Completed through ScanCompleted, with
 * ProcessStateUpdate refreshing progress in between.
 */
using AutoMapper;
using NHibernate;
using VeltaZa.FileSystem.FileChange.ChangeDetect;
using VeltaZa.FileSystem.FileChange.ChangeScan;
using VeltaZa.FileSystem.FileChange.FileSystemProcess;
using VeltaZa.Utility.Common;
using System.Collections.Immutable;

namespace VeltaZa.Backend.FileSystemService.Services
{
    /// <summary>
    /// The session and mapper are shared by every handler, and the in-memory entry and the stored
    /// row for a scan share the same id.
    /// </summary>
    internal class BinaryFileChangeScanner(
        IPersistentStateChannel<ChangeScannerState> aPersistentState,
        IStateChangeQueue aChangeQueue,
        ISession aSession,
        IObjectMapperAccessor aMapper)
        : ChangeScannerQueueBase<ChangeScannerState>(aPersistentState, aChangeQueue)
    {
        private readonly ISession mSession = aSession;
        private readonly IObjectMapperAccessor mMapper = aMapper;

        /// <summary>
        /// Returns the first Pending or InProgress scan whose directory overlaps aDirectory in
        /// either direction, or null if there is none. For example, an active scan of "/data"
        /// matches a request for "/data/a", and an active scan of "/data/a" matches a request for
        /// "/data". Completed scans are ignored, and a null ChangeScans dictionary yields null.
        /// </summary>
        public ChangeScan? FindScan(string aDirectory)
        {
            var scans = GetState().ChangeScans;
            if (scans == null) return null;
            return scans.Values
                                .Where(c => c.Status == FileSystemChangeDetectStatus.Pending
                                         || c.Status == FileSystemChangeDetectStatus.InProgress)
                                .FirstOrDefault(c => PathUtil.IsSameOrParent(c.Directory, aDirectory)
                                                  || PathUtil.IsSameOrParent(aDirectory, c.Directory));
        }

        /// <summary>
        /// Adds one to QueuedTaskCount and returns the state that Dispatch produces.
        /// </summary>
        public async Task<ChangeScannerState> Enqueue(ScanTask aTask)
        {
            var  r = await Dispatch(new ScanTaskQueued(aTask), (sc) =>
            {
                return sc with
                {
                    QueuedTaskCount = sc.QueuedTaskCount + 1,
                };
            }, DispatchMode.Queued);
            return r;
        }

        /// <summary>
        /// Adds the list's length to QueuedTaskCount, so an empty list adds zero. The digest and
        /// completion source travel inside the ScanTasksQueued event.
        /// </summary>
        public async Task Enqueue(List<ScanTask> aTaskQueue, ChangeScanDigest aScanDigest, TaskCompletionSource aTaskSourceBlock)
        {
            await Dispatch(new ScanTasksQueued(aTaskQueue, aScanDigest, aTaskSourceBlock), (sc) =>
            {
                return sc with
                {
                    QueuedTaskCount = sc.QueuedTaskCount + aTaskQueue.Count,
                };
            }, DispatchMode.Queued);
        }

        /// <summary>
        /// Copies a progress snapshot into the stored row, then swaps it into the in-memory scan.
        /// </summary>
        public Task<ChangeScannerState> Handle(ProcessStateUpdate aUpdate)
        {
            var r = Dispatch(aUpdate, (sc) =>
            {
                // A missing id throws before any database work, so nothing is written for an
                // unknown scan.
                if (!sc.ChangeScans.TryGetValue(aUpdate.Id, out var detect))
                {
                    throw new InvalidOperationException("非法状态，找不到指定的 ChangeDetect");
                }
                var persistentState = mSession.Get<ChangeDetect>(aUpdate.Id);
                var pstate = persistentState.DirectoryProcessState;
                var state = aUpdate.ProcessState;
                // Map writes into the tracked pstate object, so the Update and Flush calls that
                // follow persist the new values. If Flush throws, the lambda never returns a new
                // state.
                Map(state, pstate);
                mSession.Update(pstate);
                mSession.Update(persistentState);
                mSession.Flush();
                return sc with
                {
                    ChangeScans = sc.ChangeScans.SetItem(aUpdate.Id, detect with
                    {
                        DirectoryProcessState = aUpdate.ProcessState,
                    })
                };
            }, DispatchMode.Immediate);
            return r;
        }

        /// <summary>
        /// The explicit assignments run after AutoMapper, so these stack, counter and last-popped
        /// fields always come straight from src, whatever the mapping configuration does with them.
        /// </summary>
        private void Map(FileSystemChangeScanTaskState src, FileSystemProcessState dst)
        {
            mMapper.GetMapper().Map(src, dst);
            dst.DirectoryStack = src.DirectoryStack;
            dst.LastPopDirectory = src.LastPopDirectory;
            dst.DoneCount = src.DoneCount;
            dst.RemainCount = src.RemainCount;
            dst.FailCount = src.FailCount;
            dst.ProcessingDoneCount = src.ProcessingDoneCount;
            dst.ProcessingFailCount = src.ProcessingFailCount;
            dst.LastPopFile = src.LastPopFile;
        }

        /// <summary>
        /// Converts the in-memory scan record into the persistent ChangeDetect entity.
        /// </summary>
        private ChangeDetect Map(ChangeScan aScan)
        {
            return mMapper.GetMapper().Map<ChangeScan, ChangeDetect>(aScan);
        }

        /// <summary>
        /// Marks a scan as started. The stored row gets process status Processing and detect status
        /// InProgress, while the in-memory entry gets only the Processing process status.
        /// </summary>
        public Task<ChangeScannerState> Handle(ScanStarted aTask)
        {
            var r = Dispatch(aTask, (sc) =>
            {
                if (!sc.ChangeScans.TryGetValue(aTask.Id, out var detect))
                {
                    throw new InvalidOperationException($"ChangeDetects 中找不到指定记录 {aTask.Id}");
                }
                // The in-memory process state is needed as the base for the `with` copy below.
                if ( null == detect.DirectoryProcessState)
                {
                    throw new InvalidOperationException($"ProcessState 状态非法，Id: {aTask.Id}");
                }
                var prestate = detect.DirectoryProcessState;
                var status = FileSystemChangeDetectStatus.InProgress;
                const FileSystemProcessStatus processing_state = FileSystemProcessStatus.Processing;
                var state = prestate with { Status = processing_state };
                var detect_clone = detect with { DirectoryProcessState = state };
                var persistentState = mSession.Get<ChangeDetect>(aTask.Id);
                persistentState.DirectoryProcessState.Status = processing_state;
                persistentState.Status = status;
                mSession.Update(persistentState.DirectoryProcessState);
                mSession.Update(persistentState);
                mSession.Flush();
                return sc with
                {
                    ChangeScans = sc.ChangeScans.SetItem(aTask.Id, detect_clone),
                };
            }, DispatchMode.Immediate);
            return r;
        }

        /// <summary>
        /// Marks a scan as Completed both in the stored row and in memory. Only the stored process
        /// state receives EndAtUtc.
        /// </summary>
        public Task<ChangeScannerState> Handle(ScanCompleted aTask)
        {
            var r = Dispatch(aTask, (sc) =>
            {
                if (!sc.ChangeScans.TryGetValue(aTask.Id, out var detect))
                {
                    throw new InvalidOperationException($"ChangeDetects 中找不到指定记录 {aTask.Id}");
                }
                var status = FileSystemChangeDetectStatus.Completed;
                const FileSystemProcessStatus completed = FileSystemProcessStatus.Completed;
                var state = detect.DirectoryProcessState with { Status = completed };
                var detect_clone = detect with
                {
                    Status = status,
                    DirectoryProcessState = state,
                };
                var persistentState = mSession.Get<ChangeDetect>(aTask.Id);
                persistentState.DirectoryProcessState.Status = completed;
                persistentState.DirectoryProcessState.EndAtUtc = Clock.UtcNow();
                persistentState.Status = status;

                mSession.Update(persistentState.DirectoryProcessState);
                mSession.Update(persistentState);
                mSession.Flush();
                return sc with
                {
                    ChangeScans = sc.ChangeScans.SetItem(aTask.Id, detect_clone),
                };
            }, DispatchMode.Immediate);
            return r;
        }

        /// <summary>
        /// Sets ProcessedCount to int.MinValue plus a value from 0 to 999,999, because the upper
        /// bound of Next is exclusive. For example, if Next returns 42, the result is
        /// -2,147,483,606. A new Random is created on each call.
        /// </summary>
        public Task<ChangeScannerState> Handle(ProcessedCountReset aTask)
        {
            return Dispatch(aTask, (sc) => sc with
            {
                ProcessedCount = int.MinValue + new Random().Next(0, 1_000_000),
            }, DispatchMode.Immediate);
        }

        /// <summary>
        /// Creates a Pending scan, saves it to the database, and only then adds it to ChangeScans
        /// under its id.
        /// </summary>
        public async Task<ChangeScannerState> Handle(ScanRequest aScanRequest, ChangeScanDigest aScanDigest)
        {
            var now = Clock.UtcNow();
            // A caller-supplied id takes priority; otherwise one is made from the digest id and
            // the current time.
            var id = aScanRequest.Id ?? ChangeScan.NewId(aScanDigest.Id, now);
            var directory = aScanRequest.Directory;
            // The traversal starts with a one-item stack holding only the requested root
            // directory.
            var stack = new DirectoryStack(new[]
            {
                new DirectoryStackItem(new DirectoryInfo(directory), directory, 0)
            });
            // The process state is named "ChangeScan." followed by the id, so an id of "abc" gives
            // "ChangeScan.abc".
            var scanTask = new DirectoryProcessState("ChangeScan." + id, aScanDigest.Id,
                    directory, now, stack);

            var detect = new ChangeScan(id, aScanDigest.Id, directory,
                                                  FileSystemChangeDetectStatus.Pending,
                                                  now, scanTask);
            var pdetect = Map(detect);
            // The process state is persisted before the ChangeDetect that refers to it, and the
            // async flush finishes before the in-memory state changes.
            mSession.Persist(pdetect.DirectoryProcessState);
            mSession.Persist(pdetect);
            await mSession.FlushAsync();

            // The scan is attached to the request, and the Dispatch lambda reads it back from
            // there.
            aScanRequest.ChangeScan = detect;
            return await Dispatch(aScanRequest, (sc) => sc with
            {
                ChangeScans = sc.ChangeScans.Add(id, aScanRequest.ChangeScan),
            }, DispatchMode.Queued);
        }
    }
}
