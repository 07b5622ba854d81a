/*
 * Creates background handlers for a file system source, one for each requested state type, and
 * reports the indexing resources a source needs.
 */
using VeltaZa.FileSystem.Contracts;
using VeltaZa.Indexing.Contracts;

namespace VeltaZa.Backend.FileSystem;

internal interface IBackgroundHandlerFactory<TContext>
    where TContext : class, IBackgroundHandlerContext
{
    IBackgroundHandler<TContext, TState> Create<TState>(FileSystemSourceDescriptor descriptor,
        IHandlerProgressReporter? reporter = null);

    /// <summary>
    /// Implementers that don't override this report an empty profile.
    /// </summary>
    public IndexingResourceProfile GetResourceProfile(FileSystemSourceDescriptor descriptor)
    {
        return IndexingResourceProfile.Empty;
    }
}
