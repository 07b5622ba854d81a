/*
 * Task progress record, with Id and Status set by the primary constructor, plus copy constructors
 * that take the counters from another state. ProcessingDoneCount is backed by a field so
 * AddProcessingDone can add to it atomically with Interlocked.
 */
using System;
using System.Threading;

namespace gh;

internal class TaskState<TStatus>(string id, TStatus status) : ITaskState
{
    private int processingDoneCount;

    /// <summary>
    /// Keeps the source's own Status; like the ITaskState overload, it does not copy
    /// ProcessingDoneCount, BeginAtUtc or EndAtUtc.
    /// </summary>
    public TaskState(TaskState<TStatus> state) : this(state, state.Status)
    {
    }

    public TaskState(ITaskState state, TStatus status) : this(state.Id, status)
    {
        TotalCount = state.TotalCount;
        RemainCount = state.RemainCount;
        DoneCount = state.DoneCount;
        FailCount = state.FailCount;
        IgnoreCount = state.IgnoreCount;
        ProcessingFailCount = state.ProcessingFailCount;
    }

    public string Id { get; set; } = id;

    public int? TotalCount { get; set; }

    public int? RemainCount { get; set; }

    public int DoneCount { get; set; }

    public int FailCount { get; set; }

    public int IgnoreCount { get; set; }

    public int ProcessingDoneCount
    {
        get => processingDoneCount;
        set => processingDoneCount = value;
    }

    public int ProcessingFailCount { get; set; }

    public DateTime BeginAtUtc { get; set; }

    public DateTime? EndAtUtc { get; set; }

    public TStatus Status { get; set; } = status;

    public void AddProcessingDone(int count) => Interlocked.Add(ref processingDoneCount, count);
}
