/*
 * Declares the contracts for background indexing: task progress counters with UTC begin and end
 * times, a concurrency limiter handing out slots, a source producing task operations
 * asynchronously, and a startable, stoppable job, together with enums for task status, concurrency
 * level, index target and reader state.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using VeltaZa;

internal interface ITextProvider
{
    Task<string> ReadAsync();
}

[FlagAttribute]
internal interface ITaskProgress
{
    string Id { get; set; }

    int DoneCount { get; }

    int FailCount { get; }

    int IgnoreCount { get; }

    /// <summary>
    /// TotalCount and RemainCount are nullable, unlike the other counters.
    /// </summary>
    int? TotalCount { get; }

    int? RemainCount { get; }

    int ProcessingDoneCount { get; }

    int ProcessingFailCount { get; }

    DateTime BeginAtUtc { get; set; }

    DateTime? EndAtUtc { get; set; }
}

internal interface ISourceReference
{
    string Id { get; }

    string SourceId { get; set; }
}

internal interface ISourceTaskProgress : ITaskProgress
{
    string SourceId { get; set; }

    IndexTaskStatus Status { get; set; }
}

internal interface IConcurrencyLimiter : IDisposable
{
    int Available { get; }

    int Capacity { get; }

    void Reset();

    /// <summary>
    /// count defaults to 1 here and in Enter; TryEnter reports success as a bool, while Enter
    /// returns a ConcurrencySlot.
    /// </summary>
    bool TryEnter(int count = 1);

    ConcurrencySlot Enter(int count = 1);
}

internal interface IEntrySource
{
    IAsyncEnumerable<ITaskOperation> GetTasksAsync(IServiceScopeContext request, BackgroundTaskOwner context);
}

internal enum BinaryState : byte
{
    Off = 0,
    On = 1,
}

[FlagAttribute]
internal enum IndexTaskStatus
{
    /// <summary>
    /// Values step by 10, leaving gaps between states.
    /// </summary>
    None = 0,
    Canceled = 10,
    Pending = 20,
    InProgress = 30,
    Fail = 40,
    Completed = 50,
}

internal enum ConcurrencyLevel
{
    Default = 0,
    Minimum = 4,
    Low = 6,
    Balance = 8,
    Efficiency = 16,
}

internal enum IndexTarget
{
    Primary = 0,
    Secondary = 1,
}

internal enum ReaderState
{
    None = 0,
    Reading = 10,
    ReadTimeout = 15,
    Processing = 20,
    Waiting = 40,
}

internal interface IBackgroundJob
{
    bool CanStart();

    Task StartAsync();

    void Stop();
}
