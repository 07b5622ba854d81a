namespace System.Threading.Tasks;

/// <summary>
/// Provides methods for executing parallel asynchronous operations.
/// </summary>
internal static class ParallelAsync {
    /// <summary>
    /// Executes an asynchronous action multiple times in parallel, using up to the given number of concurrent workers.
    /// Throws exceptions that occur during execution.
    /// </summary>
    /// <param name="iterations">The number of times to invoke the asynchronous action.</param>
    /// <param name="dop">The maximum degree of operational parallelism; values below one are treated as one.</param>
    /// <param name="asyncAction">The asynchronous action to invoke. The function receives the worker index and the iteration index.</param>
    /// <returns>A task that orchestrates the parallel invocation of the asyncAction, otherwise <see cref="Task.CompletedTask"/> if iterations is zero/negative in value.</returns>
    public static Task Run(int iterations, int dop, Func<int, int, Task> asyncAction) {
        if (iterations <= 0)
            return Task.CompletedTask;
        
        dop = Math.Max(1, dop);
        // Starts at -1 so the first Interlocked.Increment hands out index 0.
        int next = -1;
        
        // One item per worker; each worker then pulls iteration indexes until none remain.
        return Parallel.ForEachAsync(Enumerable.Range(0, dop),
            new ParallelOptions() {
                MaxDegreeOfParallelism = dop,
            },
            async (worker, _) => {
                int index;
                // Each index is claimed atomically, so every iteration runs exactly once. With 5
                // iterations and dop 2, indexes 0 to 4 are handed out, and the increments
                // returning 5 and 6 end both loops.
                while ((index = Interlocked.Increment(ref next)) < iterations) {
                    await asyncAction(worker, index);
                }
            });
    }
}
