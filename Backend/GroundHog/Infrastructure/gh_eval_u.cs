/*
 * Bundles the parts needed to assemble an event pipeline: a source, an array of handlers and a
 * list of processors, each fixed at initialization, plus a worker count that stays mutable. Values
 * are stored as given, so null or empty members pass through unchecked.
 */
using System.Collections.Generic;

namespace GroundHog.Infrastructure;

sealed class PipelineSetup<TEvent, TData> where TEvent : class, gh_eval_oo
{
    private readonly gh_eval_ar4<TEvent, TData> source;

    private readonly gh_eval_ar3<TEvent, TData>[] handlers;

    private readonly IReadOnlyList<gh_eval_ar5<TEvent, TData>> processors;

    /// <summary>
    /// Unlike the other members this can change after construction, and zero or negative values are
    /// kept without complaint.
    /// </summary>
    private int workerCount;

    public gh_eval_ar4<TEvent, TData> Source
    {
        get
        {
            return source;
        }
        init
        {
            source = value;
        }
    }

    public gh_eval_ar3<TEvent, TData>[] Handlers
    {
        get
        {
            return handlers;
        }
        init
        {
            handlers = value;
        }
    }

    public IReadOnlyList<gh_eval_ar5<TEvent, TData>> Processors
    {
        get
        {
            return processors;
        }
        init
        {
            processors = value;
        }
    }

    public int WorkerCount
    {
        get
        {
            return workerCount;
        }
        set
        {
            workerCount = value;
        }
    }
}
