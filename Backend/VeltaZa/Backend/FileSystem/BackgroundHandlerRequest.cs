/*
 * Bundles the inputs for one processing call: the work item, whether this is the final call, and
 * the handler bindings.
 */
namespace VeltaZa.Backend.FileSystem;

internal sealed class BackgroundHandlerRequest<TContext, TState>
    where TContext : class, IBackgroundHandlerContext
{
    public BackgroundHandlerTask<TContext, TState> WorkItem { get; init; }

    public bool IsFinal { get; init; }

    public BackgroundHandlerBinding<TContext, TState>[] Bindings { get; init; }
}
