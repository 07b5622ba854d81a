/*
 * Runs the base read and then, when the context enables post-processing, passes the result through
 * a post-processor. The post-processor is built from the factory on first use and reused for later
 * reads. Its output replaces the base result, which is then disposed, and a null output keeps the
 * base result. Dispose releases the post-processor once.
 */
namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// File content reader that passes read results through a lazily created post-processor
/// </summary>
internal class PostProcessingFileContentReader : FileContentReader, IFileContentReader, IDisposable
{
    private IFactory<IFileContentPostProcessor> _postProcessorFactory;
    private IFileContentPostProcessor _postProcessor;
    private bool _disposed;

    public PostProcessingFileContentReader(IFileReadEnvironment environment, IFactory<IFileContentPostProcessor> postProcessorFactory)
        : base(environment)
    {
        _postProcessorFactory = postProcessorFactory;
    }

    public override async Task<FileReadResult<TRequest>> ReadAsync<TRequest>(TRequest request, FileReadContext context)
    {
        var result = await base.ReadAsync(request, context);
        if (!context.PostProcessing.IsEnabled())
            return result;

        // The factory is only called on the first read with post-processing enabled, so a reader
        // that never post-processes never creates one.
        if (_postProcessor == null)
            _postProcessor = _postProcessorFactory.Create();

        var processed = await _postProcessor.ProcessAsync(request, context, result);
        // A null from the post-processor means the base result is returned unchanged.
        if (processed is null)
            return result;

        // The original result is replaced by the processed one and no longer needed
        if (!ReferenceEquals(result, processed))
            result.Dispose();

        return processed;
    }

    public override Task CompleteAsync<TRequest>(TRequest request, FileReadContext context, FileReadResult<TRequest> result)
    {
        return base.CompleteAsync(request, context, result);
    }

    public void Dispose()
    {
        // Repeated calls return here, so the post-processor is disposed at most once.
        if (_disposed)
            return;

        _disposed = true;
        IDisposable postProcessor = _postProcessor;
        // The post-processor is still null if no read ever enabled post-processing.
        postProcessor?.Dispose();
    }
}
