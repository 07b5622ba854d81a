using System.Threading.Tasks;
using VeltaZa.Backend.FileSystem;

/// <summary>
/// 源文件夹的建立队列：重试建立索引、删除源文件夹（及其索引）
/// </summary>
internal interface ISourceSetupQueue
{
    /// <summary>Queues the source's index setup again (retry after a failure, or a rebuild).</summary>
    Task RetrySetupAsync(FileSystemSource source, IServiceScopeContext context);

    /// <summary>Queues the removal of the source: its documents leave the index, then the source itself.</summary>
    Task RemoveSourceAsync(FileSystemSource source, IServiceScopeContext context);
}
