using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using VeltaZa.Core;

namespace VeltaZa
{
    /// <summary>
    /// Owns a long-running background task, provides lifecycle signaling, actor-based state management, and cooperative cancellation
    /// </summary>
    [DebuggerDisplay("Name={Name}, Status={Status}, LastAliveTimeUtc={_lastAliveTimeUtc}")]
    internal sealed class BackgroundTaskOwner : IDisposable, ICancellationCheck
    {
        private readonly TaskIdentifier _name;
        private readonly WorkerHandle _controller;
        private readonly WorkerInfo _observer;
        private readonly CancellationTokenRegistration? _registration;
        internal DateTime? _enteredTimeUtc;
        internal DateTime? _exitedTimeUtc;
        internal DateTime? _lastAliveTimeUtc;
        internal DateTime? _cancelledTimeUtc;
        private volatile bool _disposed;

        #region ctor

        public BackgroundTaskOwner()
            : this(default(TaskIdentifier))
        {
        }

        /// <summary>
        /// </summary>
        /// <param name="name">An optional human-readable name used for diagnostics and logging.</param>
        public BackgroundTaskOwner(TaskIdentifier name)
        {
            _name = name;
            _controller = new WorkerHandle(this);
            _observer = new WorkerInfo(_controller);
        }

        /// <summary>
        /// Linked to an external cancellation signal, the task will stop when the parent <c>CancellationToken</c> is cancelled or the task is explicitly stopped.
        /// </summary>
        /// <param name="name">An optional human-readable name used for diagnostics and logging.</param>
        /// <param name="ct">The global / parent cancellation token that can cancel this task.</param>
        public BackgroundTaskOwner(TaskIdentifier name, CancellationToken ct)
        {
            _name = name;
            _controller = new WorkerHandle(this);
            _observer = new WorkerInfo(_controller);
            _registration = ct.Register(Cancel);
        }
        #endregion

        /// <summary>
        /// Gets the <c>CancellationToken</c> associated with the running state source.
        /// </summary>
        /// <remarks>The CancellationToken is cancelled along with the external / global / parent token when one is provided.</remarks>
        public CancellationToken GetCancellationToken() => _cancellation.Token;

        public CancellationToken CancellationToken => _cancellation.Token;

        /// <summary>The task is asked to stop (cancelled).</summary>
        public bool IsStopping => _cancellation.IsCancellationRequested;

        /// <summary>
        /// Tracks the current lifecycle phase with volatile reads,
        /// and guarded by a lock for atomic replacement.
        /// </summary>
        internal StatusChangeRequest _actor = new StatusChangeRequest(BackgroundTaskStatus.eval_a);

        /// <summary>
        /// Propagates cancellation signals to active work when this owner is cancelled, also when the external / global token triggers the cancellation.
        /// </summary>
        private readonly CancellationTokenSource _cancellation = new();

        /// <summary>
        /// Completes when the owned work exits, and is cancelled when the owner is disposed first.
        /// </summary>
        private readonly TaskCompletionSource _completion = new();

        public event EventHandler<StatusItem>? StateChanged;

        private event Action<BackgroundTaskStatus>? StatusChanged;

        private event Action<string>? CancelRequested;

        public void NotifyAlive()
        {
            _lastAliveTimeUtc = UtcClock.GetAccurateDateTime();
            StateChanged?.Invoke(this, default);
        }

        public void Log(string message, string? source = null, object? data = null, bool notify = false) => Log(TaskMessageLevel.Information, message, source, data, notify);
        public void LogDebug(string message, string? source = null, object? data = null, bool notify = false) => Log(TaskMessageLevel.Debug, message, source, data, notify);
        public void LogInformation(string message, string? source = null, object? data = null, bool notify = false) => Log(TaskMessageLevel.Information, message, source, data, notify);
        public void LogWarning(string message, string? source = null, object? data = null, bool notify = false) => Log(TaskMessageLevel.Warning, message, source, data, notify);
        public void LogError(string message, string? source = null, object? data = null, bool notify = false) => Log(TaskMessageLevel.Error, message, source, data, notify);
        public void LogCritical(string message, string? source = null, object? data = null, bool notify = false) => Log(TaskMessageLevel.Critical, message, source, data, notify);

        public void Log(in TaskMessageLevel level, string message, string? source = null, object? data = null, bool notify = false)
        {
            MarkAlive();
            StateChanged?.Invoke(this, new StatusItem(level, message, source, data, notify));
        }

        public void Log(in TaskMessageLevel level, Exception exception, string message, string? source = null, object? data = null, bool notify = false)
        {
            MarkAlive();
            StateChanged?.Invoke(this, new StatusItem(level, message, source, data, notify));
        }

        public void Log(TaskMessageLevel level, Exception exception, string format, params object?[] args) => Log(in level, exception, string.Format(format, args));

        /// <summary>
        /// Refreshes the last-alive timestamp, so that diagnostics reflect the latest activity.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void MarkAlive() => _lastAliveTimeUtc = UtcClock.GetAccurateDateTime();

        public void Pause(TimeSpan? delay = null)
        {
            StatusChangeRequest pauseState;
            lock (this)
            {
                ThrowIfCancelled(BackgroundTaskStatus.eval_b);
                if (_actor.TargetStatus == BackgroundTaskStatus.eval_b)
                {
                    throw new InvalidOperationException("Pause fail, operation already Paused");
                }

                pauseState = new StatusChangeRequest(BackgroundTaskStatus.eval_b, delay ?? TimeSpan.FromSeconds(-1.0), new TaskCompletionSource<object?>());
                _actor = pauseState;
                if (pauseState.Timeout.TotalMilliseconds > 0d)
                {
                    Task.Delay(pauseState.Timeout).ContinueWith(_ =>
                    {
                        lock (this)
                        {
                            switch (_actor.TargetStatus)
                            {
                                case BackgroundTaskStatus.eval_a:
                                    pauseState.Completion?.TrySetResult(null);
                                    break;
                                case BackgroundTaskStatus.eval_b:
                                    pauseState.Completion?.TrySetResult(null);
                                    break;
                                case BackgroundTaskStatus.eval_c:
                                    pauseState.Completion?.TrySetCanceled();
                                    break;
                            }
                        }
                    });
                }
            }

            StatusChanged?.Invoke(BackgroundTaskStatus.eval_b);
        }

        public void Resume()
        {
            lock (this)
            {
                ThrowIfCancelled(BackgroundTaskStatus.eval_a);
                if (_actor.TargetStatus == BackgroundTaskStatus.eval_b)
                {
                    _actor.Completion?.TrySetResult(null);
                }

                _actor = new StatusChangeRequest(BackgroundTaskStatus.eval_a);
            }

            StatusChanged?.Invoke(BackgroundTaskStatus.eval_a);
        }

        public void Cancel()
        {
            Cancel(null);
        }

        public void Cancel(string? reason)
        {
            ThrowIfDisposed();
            lock (this)
            {
                ThrowIfDisposed();
                if (_actor.TargetStatus == BackgroundTaskStatus.eval_c)
                {
                    return;
                }

                _cancelledTimeUtc = UtcClock.GetAccurateDateTime();
                if (_actor.TargetStatus == BackgroundTaskStatus.eval_b)
                {
                    _actor.Completion?.TrySetCanceled(GetCancellationToken());
                }

                _actor = new StatusChangeRequest(BackgroundTaskStatus.eval_c) { Reason = reason };
                if (!_cancellation.IsCancellationRequested)
                {
                    _cancellation.Cancel();
                }
            }

            StatusChanged?.Invoke(BackgroundTaskStatus.eval_c);
            CancelRequested?.Invoke(reason);
        }

        /// <summary>
        /// Asserts the operation has not been cancelled before proceeding, throwing an explicit <c>OperationCanceledException</c> with a descriptive message.
        /// </summary>
        /// <param name="operation"></param>
        /// <exception cref="OperationCanceledException"></exception>
        private void ThrowIfCancelled(BackgroundTaskStatus operation)
        {
            if (_actor.TargetStatus == BackgroundTaskStatus.eval_c)
            {
                throw new OperationCanceledException($"{operation} fail, '{_name}' operation already cancelled, Reason: {_actor.Reason}");
            }
        }

        public void OnStatusChanged(Action<BackgroundTaskStatus>? handler) => StatusChanged += handler;

        public void OnCancelled(Action<string>? handler) => CancelRequested += handler;

        public void LinkCancellation(BackgroundTaskOwner? child) => CancelRequested += child.Cancel;

        public WorkerInfo Observer => _observer;

        public WorkerHandle Controller => _controller;

        public TaskIdentifier GetName() => _name;

        public TaskName GetTaskName() => _name.TaskName;

        public string GetTaskId() => _name.TaskId;

        public StatusChangeRequest Actor => Volatile.Read(ref _actor);

        public BackgroundTaskStatus GetStatus() => Actor.TargetStatus;

        public bool IsCancelled() => Actor.TargetStatus == BackgroundTaskStatus.eval_c;

        public Task? PauseTask => Actor.Completion?.Task;

        public bool IsRunning() => Actor.TargetStatus == BackgroundTaskStatus.eval_a;

        public bool IsPaused() => Actor.TargetStatus == BackgroundTaskStatus.eval_b;

        public DateTime? EnteredTimeUtc => _enteredTimeUtc;

        public DateTime? ExitedTimeUtc => _exitedTimeUtc;

        public DateTime? LastAliveTimeUtc => _lastAliveTimeUtc;

        public DateTime? CancelledTimeUtc => _cancelledTimeUtc;

        public bool IsDisposed => _disposed;

        public void ThrowIfCancellationRequested()
        {
            if (Actor.TargetStatus == BackgroundTaskStatus.eval_c)
            {
                throw new OperationCanceledException($"'{_name}' operation cancelled, Reason: {_actor.Reason}");
            }
        }

        public void ThrowCancelled()
        {
            throw new OperationCanceledException($"'{_name}' operation cancelled, Reason: {_actor.Reason}");
        }

        public OperationCanceledException CreateCancelledException() => new OperationCanceledException($"'{_name}' operation cancelled, Reason: {_actor.Reason}");

        public OperationCanceledException CreateCancelledException(string detail) => new OperationCanceledException($"'{_name}' operation cancelled, Reason: {_actor.Reason}, {detail}");

        public void Dispose()
        {
            Dispose(disposing: true);
        }

        private void Dispose(bool disposing)
        {
            if (!disposing)
            {
                return;
            }

            if (_disposed)
            {
                return;
            }

            EventFieldHelper.ClearHandlers<Action<BackgroundTaskStatus>>(ref StatusChanged);
            EventFieldHelper.ClearHandlers<Action<string>>(ref CancelRequested);
            _disposed = true;

            if (!_completion.Task.IsCompleted)
            {
                _completion.TrySetCanceled();
            }

            _cancellation.Cancel(false);
            _cancellation.Dispose();

            if (_registration.HasValue)
            {
                _registration.GetValueOrDefault().Dispose();
            }
        }

        private void ThrowIfDisposed()
        {
            if (_disposed)
            {
                ThrowDisposed();
            }
        }

        [DoesNotReturn]
        private static void ThrowDisposed()
        {
            throw new ObjectDisposedException(typeof(BackgroundTaskOwner).FullName);
        }

        public static implicit operator WorkerHandle(BackgroundTaskOwner owner) => owner._controller;

        public static implicit operator CancellationToken(BackgroundTaskOwner owner) => owner._cancellation.Token;

        public static implicit operator CancellationMonitor(BackgroundTaskOwner owner) => new CancellationMonitor(owner._cancellation.Token);

        public Task GetCompletion() => _completion.Task;
        public Task WaitForCompletionAsync(CancellationToken cancellationToken) => _completion.Task.WaitAsync(cancellationToken);
        public Task WaitForCompletionAsync(TimeSpan timeout) => _completion.Task.WaitAsync(timeout);

        public IDisposable Enter()
        {
            BackgroundTaskPhase phase = _actor.Phase;
            if (phase != default)
            {
                throw new InvalidOperationException($"BackgroundTaskOwner already in '{phase}' status, could not enter");
            }

            _enteredTimeUtc = UtcClock.GetAccurateDateTime();
            _actor = new StatusChangeRequest(_actor, BackgroundTaskPhase.eval_b);
            return new DelegateDisposable(Exit);
        }

        private void Exit()
        {
            _exitedTimeUtc = UtcClock.GetAccurateDateTime();
            _completion.TrySetResult();
            _actor = new StatusChangeRequest(_actor, BackgroundTaskPhase.eval_c);
        }
    }
}
