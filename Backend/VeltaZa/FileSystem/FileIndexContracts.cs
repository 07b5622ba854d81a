/*
 * Contracts for building the file index: the stages of an index rebuild, the write modes, the task
 * and entry statuses, and services that complete tasks, load and save index documents, and hold
 * the last checkpoint.
 */
namespace VeltaZa.FileSystem;

internal enum IndexRebuildStage
{
    None = 0,
    Preparing = 1,
    Rebuilding = 2,
    Completed = 3
}

internal enum IndexWriteMode
{
    Append = 0,
    Update = 1,
    Rebuild = 2
}

/// <summary>
/// The values are distinct powers of two, but the enum has no Flags attribute.
/// </summary>
internal enum FileIndexTaskStatus
{
    None = 0,
    Pending = 2,
    InProgress = 4,
    Refreshing = 16,
    Rebuilding = 32,
    Canceled = 64,
    Fail = 128,
    Completed = 256
}

[EnumModel]
internal enum FileIndexStatus
{
    Normal = 0,
    Deleted = 1
}

internal interface IFileIndexTaskCompleter
{
    Task<FileIndexTaskState> Complete(FileIndexTaskState state, ResolveBatchResult result);
}

internal interface IFileIndexDocumentStore
{
    Task<IndexDocumentResult<TEntity>> Load<TEntity>(TEntity entity, FileContentContext context) where TEntity : IIndexEntity;
    /// <summary>
    /// Save takes an IndexDocumentResult for the same entity type that Load returns.
    /// </summary>
    Task Save<TEntity>(TEntity entity, FileContentContext context, IndexDocumentResult<TEntity> result) where TEntity : IIndexEntity;
}

internal interface IFileIndexCheckpointHolder
{
    IndexCheckpoint? LastCheckpoint { get; set; }
}
