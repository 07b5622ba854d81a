/*
 * Keeps file system setup state in a store built in queued dispatch mode, with a reducer that
 * advances a revision counter whenever setup is updated or cleared. The store answers per-location
 * setup lookups and whether every recorded setup has completed. Alongside it sit a planning time
 * budget that pairs a cancelling token source with a stopwatch start time, a publisher that
 * forwards file events to a dispatcher under one fixed event source, a reporter that discards
 * reports, and two batch state types that carry the last batch info. PlanTimeToken must be started
 * before its Token is read.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace VeltaZa.Backend.FileSystem.Abstraction
{
    /// <summary>
    /// Store holding the file system setup state.
    /// </summary>
    internal class FileSystemStateStore : Store<FileSystemState>
    {
        private readonly ConcurrentMap<string, AutoResetEvent> _signals = new ConcurrentMap<string, AutoResetEvent>();

        public FileSystemStateStore() : base(new FileSystemState(), StoreDispatchMode.Queued)
        {
        }

        protected override AutoResetEvent GetCompletionSignal(IAction action, object context)
        {
            // Every action gets the same shared DispatchSignal, whatever the action or context.
            return DispatchSignal;
        }

        public SetupState GetSetupState(IndexLocation location)
        {
            // The location is turned into a string key by SetupKeys.For, so both overloads read
            // the same SetupStates entries.
            return GetSetupState(SetupKeys.For(location));
        }

        public SetupState GetSetupState(string key)
        {
            return DictionaryHelper.GetValueOrDefault<string, SetupState>(State.SetupStates, key);
        }

        /// <summary>
        /// Indicates whether every known setup step has completed.
        /// </summary>
        public bool AreAllSetupsCompleted()
        {
            // A null SetupStates gives false, but an empty one gives true, because All over no
            // pairs is true.
            var statuses = State.SetupStates?.ToDictionary(pair => pair.Key, pair => pair.Value.Status);
            if (statuses == null)
            {
                return false;
            }
            // With two entries, Completed and Running, this returns false.
            return statuses.All(pair => pair.Value == SetupStatus.Completed);
        }
    }

    /// <summary>
    /// Reducer that bumps the state revision on setup changes.
    /// </summary>
    internal class FileSystemStateReducer : Reducer<FileSystemState>
    {
        public override IEnumerable<ReducerHandler<FileSystemState>> GetHandlers()
        {
            yield return On<SetupUpdatedAction>(Reduce);
            yield return On<SetupClearedAction>(Reduce);
        }

        private FileSystemState Reduce(FileSystemState state, SetupUpdatedAction action, IActionContext context)
        {
            // The change goes into a clone and the new object is returned, so the incoming state
            // object is not modified here.
            FileSystemState next = state.Clone();
            // A null Revision counts as 0, so the first change sets it to 1 and the next one to 2.
            next.Revision = state.Revision.GetValueOrDefault() + 1;
            return next;
        }

        private FileSystemState Reduce(FileSystemState state, SetupClearedAction action, IActionContext context)
        {
            FileSystemState next = state.Clone();
            // Clearing bumps the revision the same way updating does, so a revision change alone
            // does not tell the two actions apart.
            next.Revision = state.Revision.GetValueOrDefault() + 1;
            return next;
        }
    }

    /// <summary>
    /// Time budget for planning, cancelled once the timeout elapses.
    /// </summary>
    internal class PlanTimeToken
    {
        private TimeSpan _timeout;
        private readonly TimeSpan _threshold;
        private CancellationTokenSource _source;
        private long _startTimestamp;

        public PlanTimeToken(TimeSpan timeout)
        {
            _timeout = timeout;
            // The threshold is 70% of the timeout, truncated to whole ticks; a 10 second timeout
            // gives 7 seconds.
            _threshold = TimeSpan.FromTicks((long)(_timeout.Ticks * 0.7));
        }

        public void Start()
        {
            // The timestamp is taken before the source is created, so elapsed time and the cancel
            // timer both start at about the same moment.
            _startTimestamp = Stopwatch.GetTimestamp();
            _source = CreateSource(_timeout);
        }

        public void Restart()
        {
            // The previous source is disposed before a new one replaces it, and the full timeout
            // starts counting again.
            _source?.Dispose();
            Start();
        }

        /// <summary>
        /// This reports false before Start, while Token throws in that case.
        /// </summary>
        public bool IsCancellationRequested => _source?.IsCancellationRequested ?? false;

        public CancellationToken Token => (_source ?? throw new InvalidOperationException("PlanTimeToken not started")).Token;

        /// <summary>
        /// Indicates whether most of the time budget has been used.
        /// </summary>
        public bool IsNearlyExpired()
        {
            // Elapsed time is measured from the last Start or Restart.
            return Stopwatch.GetElapsedTime(_startTimestamp) > _threshold;
        }

        private static CancellationTokenSource CreateSource(TimeSpan timeout)
        {
            CancellationTokenSource source = new CancellationTokenSource();
            source.CancelAfter(timeout);
            return source;
        }
    }

    internal sealed class FileEventPublisher : IFileEventPublisher
    {
        private readonly IEventDispatcher _dispatcher;
        private readonly IEventSender _sender;
        private readonly EventSource _source;

        public FileEventPublisher(IEventDispatcher dispatcher, IEventSender sender, string sourceName)
        {
            _dispatcher = dispatcher;
            _sender = sender;
            _source = new EventSource(sourceName);
        }

        public void Publish(FileEvent fileEvent, string topic)
        {
            // The event is passed by readonly reference, and every call reuses the one EventSource
            // built in the constructor.
            _dispatcher.Dispatch(_sender, in fileEvent, topic, _source);
        }
    }

    internal class SilentSetupReporter : SetupReporter
    {
        public SilentSetupReporter(IStore<FileSystemState> store, IAction action) : base(store, action)
        {
        }

        public Task ReportAsync(string message, IndexLocation location, SetupPhase phase, Exception error = null)
        {
            // This completes at once and records nothing.
            return Task.CompletedTask;
        }
    }

    [StateContract]
    internal sealed class IndexBatchState : BatchStateBase
    {
        private BatchInfo _lastBatch;

        public IndexBatchState(IndexBatchState other) : base(other)
        {
            // The base copy constructor copies the inherited part, and this line copies the last
            // batch value from the other instance.
            _lastBatch = other._lastBatch;
        }

        /// <summary>
        /// Clone goes through the copy constructor, so it copies the same fields that constructor
        /// does.
        /// </summary>
        public IndexBatchState Clone()
        {
            return new IndexBatchState(this);
        }

        public IndexBatchState(StateKey key) : base(key)
        {
        }

        public BatchInfo LastBatch
        {
            get { return _lastBatch; }
            set { _lastBatch = value; }
        }
    }

    [StateContract]
    internal class IndexBatchEntity : BatchEntityBase
    {
        private BatchInfo _lastBatch;

        public IndexBatchEntity()
        {
        }

        public IndexBatchEntity(StateKey key) : base(key)
        {
        }

        public BatchInfo LastBatch
        {
            get { return _lastBatch; }
            set { _lastBatch = value; }
        }
    }
}
