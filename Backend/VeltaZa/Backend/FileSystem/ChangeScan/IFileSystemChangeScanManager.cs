using System.Collections.Generic;
using System.Threading.Tasks;
using VeltaZa.Backend.Tasks;

namespace VeltaZa.Backend.FileSystem.ChangeScan;

/// <summary>
/// The change scans of the sources (<c>IFileSystemChangeScanManager</c>, <see cref="FileSystemChangeScanManager"/>): <see cref="CreateChangeScanAsync"/>
/// starts the change scan of the source whose folder is <c>directoryName</c> as a background task and answers that task; as a
/// task source it resumes, at the start, the scans that the last stop cancelled.
/// </summary>
internal interface IFileSystemChangeScanManager : IEntrySource
{
    Task<TaskOperation<FileSystemChangeDetecting>> CreateChangeScanAsync(string directoryName);

    IAsyncEnumerable<ITaskOperation> GetOperationsAsync(ITaskRestoreContext restoreContext, TaskRestoreOptions options);

    /// <summary>The FileSystemSource controller's ChangeScan starts a scan under this name.</summary>
    async Task<ITaskOperation> StartChangeScanAsync(string directory) => await CreateChangeScanAsync(directory);

    IAsyncEnumerable<ITaskOperation> IEntrySource.GetTasksAsync(IServiceScopeContext context, BackgroundTaskOwner options) => GetOperationsAsync(context, options);
}
