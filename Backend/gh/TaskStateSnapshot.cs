/*
 * Plain copy of an ITaskState's Id and counters under a given status, with only ordinary settable
 * properties and no atomic increment. The copying constructor leaves ProcessingDoneCount,
 * BeginAtUtc and EndAtUtc at their defaults, so a snapshot shows a zero processing-done count and
 * unset times.
 */
using System;

namespace gh;

internal class TaskStateSnapshot<TStatus>(string id, TStatus status) : ITaskState
{
    public TaskStateSnapshot(ITaskState state, TStatus status) : this(state.Id, status)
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

    public int ProcessingDoneCount { get; set; }

    public int ProcessingFailCount { get; set; }

    public DateTime BeginAtUtc { get; set; }

    public DateTime? EndAtUtc { get; set; }

    public TStatus Status { get; set; } = status;
}
