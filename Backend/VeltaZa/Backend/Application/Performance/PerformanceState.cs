/*
 * Groups the current performance sample, setting, worker states and two worker counts into one
 * record.
 */
using System.Collections.Immutable;

namespace VeltaZa.Backend.Application.Performance;

internal record PerformanceState
{
    public PerformanceSample? Current { get; set; }

    public PerformanceSetting? Setting { get; set; }

    /// <summary>
    /// Empty, not default, so enumerating works before assignment.
    /// </summary>
    public ImmutableArray<WorkerState> Workers { get; set; } = ImmutableArray<WorkerState>.Empty;

    public int IndexWorkerCount { get; set; }

    public int SetupWorkerCount { get; set; }
}
