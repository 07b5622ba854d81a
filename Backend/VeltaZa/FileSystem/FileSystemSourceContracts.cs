/*
 * Contracts for file system sources and the services around them. Enums give a source's health,
 * lifecycle status and mount type. Interfaces cover creating a source from a DTO; setting it up,
 * upgrading and removing it; finding its data directory; detecting changes; app-level actions;
 * statistics; index rebuilds and indexing runs; and sending notifications. These are declarations
 * only.
 */
using VeltaZa.Backend.FileSystem.Domain.Model.Destination;

namespace VeltaZa.FileSystem;

using Microsoft.AspNetCore.Mvc;
using VeltaZa.Backend.FileSystem;
using VeltaZa.FileSystem.FileChange;

/// <summary>
/// Numeric values rise from Unknown = 0 to Error = 40 in steps of ten.
/// </summary>
[EnumModel]
internal enum FileSystemSourceHealth
{
    Unknown = 0,
    Normal = 10,
    Warning = 20,
    Blocked = 30,
    Error = 40
}

internal static class FileSystemSourceErrorCodes
{
    /// <summary>
    /// The code's string value is identical to its constant name.
    /// </summary>
    public const string SourceDirectoryReadyCheckFailed = "SourceDirectoryReadyCheckFailed";
}

/// <summary>
/// Each non-zero status is a distinct power of two, from Setup = 2 to Removed = 512.
/// </summary>
[EnumModel]
internal enum FileSystemSourceStatus
{
    None = 0,
    Setup = 2,
    Upgrade = 4,
    SetupFail = 8,
    ChangeDetect = 16,
    ChangeProcess = 32,
    Completed = 64,
    Removing = 128,
    RemoveFail = 256,
    Removed = 512
}

/// <summary>
/// Local is zero, so an uninitialized value reads as Local.
/// </summary>
internal enum FileSystemSourceMountType
{
    Local = 0,
    Network = 1,
    Mapped = 2
}

internal interface IFileSystemSourceFactory
{
    Task<FileSystemSource> CreateSource(FileSystemSourceCreateDto source);
}

internal interface IFileSystemSourceSetupService
{
    Task<FileSystemSourceSetupResult> Setup(FileSystemSourceSetupRequest request, FileSystemSourceSetupContext context);
    Task<FileSystemSourceSetupResult> Upgrade(FileSystemSource source, FileSystemSourceSetupContext context);
    /// <summary>
    /// Unlike Setup and Upgrade, removal reports its result as an OperationResult carrying an int.
    /// </summary>
    Task<OperationResult<int>> Remove(FileSystemSource source, FileSystemSourceSetupContext context);
}

internal interface IFileSystemSourceDataDirectoryProvider
{
    Task<string> GetDataDirectory(FileSystemSource source, FileSystemSourceSetupContext context);
}

internal interface IFileSystemSourceChangeDetector
{
    Task DetectChanges(FileSystemSource source);
}

internal interface IFileSystemSourceAppService
{
    Task<DataDirectorySizeDto> GetDataDirectorySize();
    Task<ApiActionResult<object>> RemoveSource(RemoveSourceDto model);
    Task<ApiActionResult<object>> RetrySetup(RetrySetupDto model);
}

internal interface IFileSystemSourceStatisticsService
{
    /// <summary>
    /// Both paging arguments are nullable, so callers may omit either one.
    /// </summary>
    Task<FileSystemSourceStatistics> GetStatistics(FileSystemSource source, int? skip, int? take);
}

internal interface IFileSystemSourceIndexRebuilder
{
    Task Rebuild(FileSystemSource source, IndexRebuildOptions options);
}

internal interface IFileSystemSourceIndexer
{
    Task<FileIndexResult> Index(FileSystemSource source, FileIndexTaskState state, TaskExecutionContext context);
}

internal interface INotificationSender
{
    /// <summary>
    /// Returns void, so callers get no result or task back from sending.
    /// </summary>
    void Send(NotificationChannel channel, string message);
}
