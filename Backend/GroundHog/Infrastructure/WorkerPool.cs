/*
 * Keeps a growable array of workers made on demand by a factory delegate. EnsureWorkers only ever
 * enlarges it, keeping existing workers, and Count, Workers, the indexer and Take all read that
 * one array.
 */
using System;
using System.Collections.Generic;

namespace GroundHog.Infrastructure;

sealed class WorkerPool<TWorker> where TWorker : class
{
    private readonly Func<TWorker> factory;

    private TWorker[] workers = Array.Empty<TWorker>();

    public WorkerPool(Func<TWorker> factory)
    {
        this.factory = factory;
    }

    public int Count
    {
        get
        {
            return workers.Length;
        }
    }

    public IEnumerable<TWorker> Workers
    {
        get
        {
            return workers;
        }
    }

    public TWorker this[int index]
    {
        get
        {
            return workers[index];
        }
    }

    public void EnsureWorkers(int workerCount)
    {
        if (workerCount <= 0)
        {
            throw new ArgumentOutOfRangeException("workerCount");
        }

        // Asking for no more than the current size leaves the pool untouched, so repeated calls
        // are cheap.
        if (workers.Length >= workerCount)
        {
            return;
        }

        int num = workers.Length;
        // Array.Resize copies the existing workers into the larger array and leaves the new slots
        // null until the loop fills them.
        Array.Resize(ref workers, workerCount);
        // Growing from 2 to 5 runs the factory three times, for indices 2, 3 and 4.
        while (num < workerCount)
        {
            workers[num] = factory.Invoke();
            num++;
        }
    }

    /// <summary>
    /// Items are yielded lazily, and a count above Count throws only once enumeration reaches the
    /// missing index.
    /// </summary>
    public IEnumerable<TWorker> Take(int count)
    {
        for (int i = 0; i < count; i++)
        {
            yield return workers[i];
        }
    }
}
