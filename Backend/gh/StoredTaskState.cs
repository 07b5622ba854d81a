/*
 * Holds a task's Id, progress counters and a status of type TStatus, and has a parameterless
 * constructor besides the copying ones. Copying from another ITaskState takes the Id and counters
 * but leaves ProcessingDoneCount, BeginAtUtc and EndAtUtc at their defaults. ProcessingDoneCount
 * is backed by a field that AddProcessingDone changes atomically.
 */
using System;
using System.Threading;

namespace gh;

[FlagAttribute]
internal class StoredTaskState<TStatus> : ITaskState
{
    private int processingDoneCount;

    public StoredTaskState()
    {
    }

    public StoredTaskState(ITaskState state, TStatus status) : this(state.Id, status)
    {
        TotalCount = state.TotalCount;
        RemainCount = state.RemainCount;
        DoneCount = state.DoneCount;
        FailCount = state.FailCount;
        IgnoreCount = state.IgnoreCount;
        ProcessingFailCount = state.ProcessingFailCount;
    }

    public StoredTaskState(string id, TStatus status)
    {
        Id = id;
        Status = status;
    }

    public string Id { get; set; }

    public int? TotalCount { get; set; }

    public int? RemainCount { get; set; }

    public int DoneCount { get; set; }

    public int FailCount { get; set; }

    public int IgnoreCount { get; set; }

    public DateTime BeginAtUtc { get; set; }

    public DateTime? EndAtUtc { get; set; }

    public int ProcessingDoneCount
    {
        get => processingDoneCount;
        set => processingDoneCount = value;
    }

    public int ProcessingFailCount { get; set; }

    public TStatus Status { get; set; }

    /// <summary>
    /// Interlocked.Add keeps concurrent additions from overwriting each other; a negative count
    /// subtracts.
    /// </summary>
    public void AddProcessingDone(int count) => Interlocked.Add(ref processingDoneCount, count);
}
