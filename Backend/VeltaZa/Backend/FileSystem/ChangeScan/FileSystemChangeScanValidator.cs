using System;
using VeltaZa.FileSystem;

namespace VeltaZa.Backend.FileSystem.ChangeScan;

/// <summary>
/// A change scan starts only on a source that is indexed and idle (None or Completed), as the code's scanner checks
/// (DefaultFileSystemChangeScanner.EnsureCanStartChangeScan): not while it is set up, upgraded, scanned, processed or removed.
/// </summary>
internal class FileSystemChangeScanValidator : IFileSystemChangeScanValidator
{
    public void Validate(FileSystemChangeSource source, string directory)
    {
        string message = source.Status switch
        {
            FileSystemSourceStatus.None or FileSystemSourceStatus.Completed => null,
            FileSystemSourceStatus.Setup or FileSystemSourceStatus.SetupFail => "索引尚未完成，不能执行变更检测",
            FileSystemSourceStatus.Upgrade => "数据库升级中，不能执行变更检测",
            FileSystemSourceStatus.ChangeDetect => "已处于变更检测状态，不能执行变更检测",
            FileSystemSourceStatus.ChangeProcess => "处于变更处理状态，不能执行变更检测",
            FileSystemSourceStatus.Removing or FileSystemSourceStatus.RemoveFail or FileSystemSourceStatus.Removed => "删除中或已删除，不能执行变更检测",
            _ => $"非法状态：{source.Status}，不能执行变更检测",
        };
        if (message != null)
        {
            throw ExceptionExtensions.MarkWarning(new InvalidOperationException(message));
        }
    }
}
