/*
 * Chooses between a synchronous read through FileContentReadHelper.Read and an asynchronous one
 * through FileContentReadHelper.ExecuteAsync. Only requests of type Document at analyze level Full
 * or Deep take the asynchronous path; all others return the synchronous result inside the task.
 * CompleteAsync hands an existing result to ExecuteAsync, and both asynchronous paths share the
 * environment given to the constructor.
 */
namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// Reads file content synchronously, or asynchronously when the file type and analyze level ask for it
/// </summary>
internal class FileContentReader : FileContentReaderBase
{
    private readonly IFileReadEnvironment _environment;

    public FileContentReader(IFileReadEnvironment environment)
    {
        _environment = environment;
    }

    private FileReadResult<TRequest> Read<TRequest>(TRequest request, FileReadContext context) where TRequest : FileReadRequest
    {
        return FileContentReadHelper.Read(request, context);
    }

    private Task<FileReadResult<TRequest>> ReadCoreAsync<TRequest>(TRequest request, FileReadContext context) where TRequest : FileReadRequest
    {
        // The cast on null selects the ExecuteAsync overload that takes a post-processor, not the
        // one taking a result that CompleteAsync uses.
        return FileContentReadHelper.ExecuteAsync(request, context, _environment, (IFileContentPostProcessor)null);
    }

    public virtual Task CompleteAsync<TRequest>(TRequest request, FileReadContext context, FileReadResult<TRequest> result) where TRequest : FileReadRequest
    {
        return FileContentReadHelper.ExecuteAsync(request, context, _environment, result);
    }

    public virtual async Task<FileReadResult<TRequest>> ReadAsync<TRequest>(TRequest request, FileReadContext context) where TRequest : FileReadRequest
    {
        if (request.FileType != FileContentType.Document)
            return Read(request, context);

        // For example, a Document at Full or Deep is read asynchronously, while at any other level
        // it is read synchronously.
        switch (context.Options.AnalyzeLevel)
        {
            case AnalyzeLevel.Full:
            case AnalyzeLevel.Deep:
                return await ReadCoreAsync(request, context);
            default:
                return Read(request, context);
        }
    }
}
