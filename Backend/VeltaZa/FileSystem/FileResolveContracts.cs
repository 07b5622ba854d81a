/*
 * Contracts for resolving file content. They classify files by extension, match paths against
 * filters, run items through pipelines and stages, transform text, and split each batch's items
 * into succeeded and failed for handling.
 */
namespace VeltaZa.FileSystem;

using VeltaZa.FileSystem.Contracts;

internal interface IFileCategoryResolver
{
    FileCategory Resolve(string extensionName);
    /// <summary>
    /// The entry name is passed as a readonly reference rather than copied.
    /// </summary>
    FileCategory Resolve(in FileEntryName entryName);
}

/// <summary>
/// This enum and FileCategory are backed by a byte, so each value takes one byte.
/// </summary>
internal enum ContentLoadMode : byte
{
    Default = 0,
    Stream = 1,
    Memory = 2
}

internal enum FileCategory : byte
{
    Unknown = 0,
    Text = 1,
    Binary = 2
}

internal interface IFileFilterMatcher
{
    bool IsMatch(string path, ResolveContext context);
    bool IsAnyMatch(IEnumerable<string> paths, ResolveContext context);
    /// <summary>
    /// IsAnyMatch and IsAllMatch take the same ResolveContext as IsMatch, applied to a sequence of
    /// paths.
    /// </summary>
    bool IsAllMatch(IEnumerable<string> paths, ResolveContext context);
}

internal interface IResolveBatchHandler<TEntity, TKey> where TEntity : class, IIndexEntity
{
    /// <summary>
    /// Succeeded and failed items of a batch go to separate handler methods, and each call gets the
    /// whole batch too.
    /// </summary>
    Task HandleSucceeded(ResolveItem<TEntity, TKey>[] items, ResolveBatch<TEntity, TKey> batch);
    Task HandleFailed(ResolveItem<TEntity, TKey>[] items, ResolveBatch<TEntity, TKey> batch);
}

internal interface IResolvePipeline<TEntity, TKey> where TEntity : class, IIndexEntity
{
    Task Begin(ResolveBatch<TEntity, TKey> batch);
    /// <summary>
    /// Each item is resolved with its batch, a pipeline context, an artifact and a per-item state.
    /// </summary>
    Task ResolveItem(ResolveItem<TEntity, TKey> item, ResolveBatch<TEntity, TKey> batch, FileResolvePipelineContext context, FileResolveArtifact artifact, ResolveItemState state);
    Task<IResolveBatchHandler<TEntity, TKey>> CreateHandler(ResolveBatchOptions<TEntity, TKey> options);
}

internal interface IFileItemProcessor
{
    void Process(FileItemBatchContext batch, ResolveContext context, ResolveOptions options);
}

internal interface IContentTransformerFactory
{
    /// <summary>
    /// Creates one transformer for each ResolveContext.
    /// </summary>
    IContentTransformer CreateTransformer(ResolveContext context);
}

/// <summary>
/// Transformers are disposable, so whoever gets one from the factory must dispose it.
/// </summary>
internal interface IContentTransformer : IDisposable
{
    ValueTask<TextContent> Transform(TextContent content, TransformState state, ResolveContext context);
}

internal interface IResolveStage<TInput, TOutput> where TOutput : IResolveOutput
{
    ValueTask Execute(ResolveStageContext<TInput, TOutput> context);
}

internal interface IResolveStageRegistry
{
    ResolveStageKind CurrentStage { get; }
    ResolveStageDescriptor GetStage(ResolveStageKind kind);
}

internal interface IResolveBatchExecutor
{
    /// <summary>
    /// Takes a source of file entries, a channel from resolve items to resolved content, and
    /// consumers of that content, and returns the batch result.
    /// </summary>
    Task<ResolveBatchResult> Execute(ResolveSource<FileEntry> source, ResolveChannel<ResolveItem<FileEntry, FileEntryKey>, ResolvedContent> channel, IResultConsumer<ResolvedContent>[] consumers);
}

/// <summary>
/// Continue, Skip and Stop tell a resolve step whether to go on with the item, pass over it, or
/// end.
/// </summary>
internal enum ResolveStepResult
{
    Continue = 0,
    Skip = 1,
    Stop = 2
}

internal interface IValueProvider<T>
{
    T Value { get; }
}
