/*
 * Builds, schedules and restores change-scan task operations for indexed directories. A new scan
 * is checked first: the directory must be an indexed source, exist on disk and pass the validator.
 * It then gets a batch id derived from the source id, and its request is registered with a scanner
 * from a short-lived scope. The scan itself is wrapped in a TaskOperation whose delegate resolves
 * a scanner from the task context only when it runs. Persisted scan state is turned back into
 * resume operations, and both kinds of task share the same task-id format.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.DependencyInjection;
using Priravio;
using Priravio.ComponentModel;
using Priravio.Diagnostics;
using VeltaZa.Backend.FileSystem.FileChange;
using VeltaZa.Backend.Logs;
using VeltaZa.Backend.Tasks;
using VeltaZa.Common.Utility.Paths;

namespace VeltaZa.Backend.FileSystem.ChangeScan;

internal class FileSystemChangeScanManager : IFileSystemChangeScanManager, ISingletonService
{
    public FileSystemChangeScanManager(
        ITaskOperationCenter<FileSystemChangeScansState> operationCenter,
        IFileSystemFileChangeService fileChangeService, 
        IServiceScopeFactory scopeFactory,
        IMessageSender messageSender,
        ITaskOperationScheduler taskScheduler,
        ILocalizer<FileSystemChangeScanManager> localizer,
        ILogger<FileSystemChangeScanManager> logger,
        IFileSystemChangeScanValidator validator
        )
    {
        _operationCenter = operationCenter;
        _fileChangeService = fileChangeService;
        _scopeFactory = scopeFactory;
        _messageSender = messageSender;
        _taskScheduler = taskScheduler;
        _localizer = localizer;
        _logger = logger;
        _validator = validator;
    }

    private readonly ITaskOperationCenter<FileSystemChangeScansState> _operationCenter;

    private readonly IFileSystemFileChangeService _fileChangeService;

    private readonly IServiceScopeFactory _scopeFactory;

    private readonly IMessageSender _messageSender;

    private readonly ITaskOperationScheduler _taskScheduler;

    private ILocalizer<FileSystemChangeScanManager> _localizer;

    private ILogger<FileSystemChangeScanManager> _logger;

    private readonly IFileSystemChangeScanValidator _validator;

    /// <summary>
    /// Reads the change-scan entries kept by the operation center; if that state or its ChangeScans
    /// map is null, nothing is yielded. Entries whose source can no longer be found are skipped.
    /// Each remaining entry yields an operation that resumes scanning from its saved state item.
    /// </summary>
    public async IAsyncEnumerable<ITaskOperation> GetOperationsAsync(ITaskRestoreContext restoreContext, TaskRestoreOptions options)
    {
        var o = this._operationCenter.OperationsStopOnCanceled?.ChangeScans;
        if (o != null)
        {
            foreach (var item in o)
            {
                // The key acts as the batch id, so GetTaskId requires it to start with the source
                // id.
                var id = item.Key;
                var itemValue = item.Value;

                var source = this._fileChangeService.GetSourceOrNull(itemValue.SourceId);
                if (source == null)
                {
                    continue;
                }

                // Resumed tasks get the same id and log label that CreateChangeScanExistingAsync
                // gives a new scan of that batch.
                ITaskOperation task = new TaskOperation<FileSystemChangeDetecting>(GetTaskId(source.Id, id), GetSyncInfo(itemValue.Directory),
                    async context =>
                    {
                        return await context.Services.Resolve<IFileSystemChangeScanner>()
                            .ResumeAsync(context, new FileSystemChangeScanResumeRequest(itemValue.Id, source, itemValue.Directory, itemValue));
                    });
                yield return task;
            }
        }
    }

    /// <summary>
    /// The message is sent before the try, so only the scan creation and scheduling are guarded.
    /// Failures there are logged and swallowed, so the caller never sees them.
    /// </summary>
    public async Task CreateInitialChangeScanAsync(FileSystemChangeSource source)
    {
        _messageSender.Send($"{source.Directory} 索引完成，将自动执行一次变更扫描");
        try
        {
            await CreateChangeScanAsync(source.Directory);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error Create Initial ChangeScan {Dir}", source.Directory);
        }
        
    }
    
    
    /// <summary>
    /// Appends a fixed suffix to the batch id, so the task id is unique per batch. The assertion
    /// enforces the rule that a batch id begins with its source id.
    /// </summary>
    static string GetTaskId(string sourceId, string batchId)
    {
        Assertion.Assert(batchId.StartsWith(sourceId));
        return $"{batchId}.ChangeScan";
    }

    /// <summary>
    /// The returned task has already been handed to the scheduler.
    /// </summary>
    public async Task<TaskOperation<FileSystemChangeDetecting>> CreateChangeScanAsync(string directoryName)
    {
        var task = await CreateChangeScanExistingAsync(directoryName);
        this._taskScheduler.Schedule<FileSystemChangeDetecting>(task);
        return task;
    }
    
    /// <summary>
    /// Throws InvalidOperationException if the directory is not an indexed source, or if it is
    /// missing from disk. Network paths get their own message when missing. Validator errors are
    /// rethrown unchanged.
    /// </summary>
    public async Task<TaskOperation<FileSystemChangeDetecting>> CreateChangeScanExistingAsync(string directoryName)
    {
        var source = this._fileChangeService.GetSourceOrNull(directoryName, false);
        if (source == null)
        {
            throw Exceptions.Capture(new InvalidOperationException(_localizer.Text("文件夹 '{0}' 不在索引中", directoryName)));
        }

        if (!Directory.Exists(directoryName))
        {
            if (FileSystemPath.IsNetworkPath(directoryName))
            {
                var networkEx = Exceptions.Capture(new InvalidOperationException(_localizer.Text("网络共享文件夹 '{0}' 已找不到", directoryName)));
                networkEx.AssertThrowing(asyncCatchAndHandle: false);

                _logger.LogError(networkEx.Message);
                throw networkEx;
            }

            var ex = Exceptions.Capture(new InvalidOperationException(_localizer.Text("文件夹 '{0}' 已找不到", directoryName)));
            ex.AssertThrowing(asyncCatchAndHandle: false);

            _logger.LogError(ex.Message);
            throw ex;
        }

        try
        {
            this._validator.Validate(source, directoryName);
        }
        catch (Exception ex)
        {
            ex.AssertThrowing(asyncCatchAndHandle: false);
            throw;
        }

        // A freshly generated id is used on every call, so repeated scans of one directory get
        // distinct batches and task ids.
        var batchId = FileSystemChangeScanState.FormatBatchId(source.Id, Priravio.StringUtils.IdGenerator.GenerateId());
        var status = new FileSystemChangeScanRequest(batchId, source, directoryName);
        // The scope is disposed right after registration. The scanner that runs the task is
        // resolved separately from context.Services.
        using (var scope = this._scopeFactory.CreateScope())
        {
            scope.ServiceProvider.GetRequiredService<IFileSystemChangeScanner>().Register(status);
        }

        var task = new TaskOperation<FileSystemChangeDetecting>(GetTaskId(source.Id, batchId), GetSyncInfo(directoryName),
            async context =>
            {
                var batch = await context.Services.Resolve<IFileSystemChangeScanner>().ScanAsync(context, status);
                // The batch may be null; the null-conditional accesses then leave the counts empty
                // in the message.
                await this._messageSender.Send($"{directoryName} 文件夹变更检查完成，新增:{batch?.NewFile} 更新:{batch?.UpdatedFile} 删除:{batch?.DeleteFile}");
                return batch;
            });
        return task;
    }

    /// <summary>
    /// The same label and directory text are used for new and resumed scan tasks.
    /// </summary>
    static LogTextInfo GetSyncInfo(string id)
    {
        return LocalizationLogText.LogText( "扫描文件变更",  id);
    }
}
