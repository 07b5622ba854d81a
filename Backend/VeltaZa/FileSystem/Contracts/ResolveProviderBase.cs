namespace VeltaZa.FileSystem.Contracts;

/// <summary>
/// A resolve provider: a step of indexing that resolves more of each file of one source (e.g. the image tags) into the
/// file's artifact (<see cref="FileResolveArtifact"/>), whose metadata the index setup and change processor write into the
/// file's document. Made for one source by an <see cref="IResolveProviderFactory"/>.
/// </summary>
internal abstract class ResolveProviderBase<TData, TPath>
{
    protected ResolveProviderBase(FileSystemSourceDescriptor source)
    {
        Source = source;
    }

    public FileSystemSourceDescriptor Source { get; }

    public abstract string ResolveProviderName { get; }

    public abstract int ResolveProviderVersion { get; }

    public abstract Task ResolveProviderRunAsync(IPreparedFileBatch<TData, TPath> preparedFileBatch);

    public abstract Task ResolveVoluntaryAsync(FileResolvePreparedResult<TData, TPath> file, IPreparedFileBatch<TData, TPath> preparedFileBatch,
        FileResolvePipelineContext context, FileResolveArtifact fileResolveArtifact, ResolveWorkerContext workerContext);

    /// <summary>Resolves the files of the batch one after another (worker 0).</summary>
    public virtual async Task<FileResolveBatchResult<TData, TPath>> ResolveAsync(FileResolveBatch<TData, TPath> batch)
    {
        var context = new FileResolvePipelineContext { Source = Source, ContentResolveOptions = Source.ContentResolveOptions };
        var worker = new ResolveWorkerContext(0);
        foreach (var file in batch.Files)
        {
            await ResolveVoluntaryAsync(file, batch, context, file.Artifact, worker);
        }

        return new FileResolveBatchResult<TData, TPath>(batch.Files);
    }

    protected void ReportFileStatus(int workerIndex, FileResolvePreparedResult<TData, TPath> file, string statusText)
    {
        ReportFileStatus(workerIndex, file, FileResolveStatus.Resolved, statusText);
    }

    protected void ReportFileStatus(int workerIndex, FileResolvePreparedResult<TData, TPath> file, FileResolveStatus status, string statusText)
    {
        file.Status = status;
        file.StatusText = statusText;
    }
}
