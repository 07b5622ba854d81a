using System;
using System.Threading.Channels;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using VeltaZa.FileSystem.FileChange;
using VeltaZa.Core;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// The queue of the changes the watchers and scans see (<c>FileSystemChangeWatchQueue</c>). Its background task "FileSystemChangeProcess"
/// takes them in batches and hands each batch, as <see cref="FileSystemChangeItem"/>s, to the change processors of the
/// program (<see cref="IFileSystemChangeBatchProcessor"/>: the index side applies them).
/// </summary>
internal sealed class FileSystemChangeWatchQueue : IEntrySource, IDisposable
{
    public const int BufferCapacity = 10000;

    public const int BatchSize = 100;

    public const string ProcessTaskId = "FileSystemChangeProcess";

    private readonly Channel<FileSystemChange> _changes = Channel.CreateBounded<FileSystemChange>(new BoundedChannelOptions(BufferCapacity)
    {
        FullMode = BoundedChannelFullMode.Wait,
        SingleReader = true,
    });

    private readonly Func<IReadOnlyList<IFileSystemChangeBatchProcessor>> _processors;

    private readonly ILogger<FileSystemChangeWatchQueue> _logger;

    public FileSystemChangeWatchQueue(Func<IReadOnlyList<IFileSystemChangeBatchProcessor>> processors, ILogger<FileSystemChangeWatchQueue> logger)
    {
        _processors = processors;
        _logger = logger;
    }

    /// <summary>Queues a change.</summary>
    public void Add(FileSystemChange change)
    {
        if (change == null)
        {
            throw new ArgumentNullException(nameof(change));
        }

        if (!_changes.Writer.TryWrite(change))
        {
            _logger.LogError("[ChangeQueueBusy] {Count} changes wait, change dropped: {Change}", _changes.Reader.Count, change);
            return;
        }

        var backlog = _changes.Reader.Count;
        if (backlog > 3000 && backlog % 1000 == 0)
        {
            _logger.LogWarning("[ChangeQueueBusy] {Count} changes wait, the last one is {Path}", backlog, change.Path);
        }
    }

    public async IAsyncEnumerable<ITaskOperation> GetTasksAsync(IServiceScopeContext context, BackgroundTaskOwner options)
    {
        yield return new DelegateTaskOperation<Unit>(ProcessTaskId, TaskName.FromShortName("处理文件变更"), async taskContext =>
        {
            await RunAsync(taskContext.GetOwner().GetCancellationToken());
            return default;
        });
        await Task.CompletedTask;
    }

    /// <summary>Takes the changes in batches and hands them on until <paramref name="cancellationToken"/> ends it.</summary>
    public async Task RunAsync(CancellationToken cancellationToken)
    {
        _logger.LogInformation("ChangeProcessStart");
        while (!cancellationToken.IsCancellationRequested)
        {
            FileSystemChange first;
            try
            {
                first = await _changes.Reader.ReadAsync(cancellationToken);
            }
            catch (OperationCanceledException)
            {
                break;
            }
            catch (ChannelClosedException)
            {
                break;
            }

            var batch = new List<FileSystemChange>(BatchSize) { first };
            while (batch.Count < BatchSize && _changes.Reader.TryRead(out var next))
            {
                batch.Add(next);
            }

            await HandleAsync(batch);
        }

        _logger.LogInformation("ChangeProcessEnd");
    }

    private async Task HandleAsync(IReadOnlyList<FileSystemChange> changes)
    {
        var items = changes.Select(ToItem).ToList();
        var processors = _processors();
        if (processors.Count == 0)
        {
            _logger.LogWarning("NoChangeProcessor, {Count} changes not applied, the first: {Change}", items.Count, changes[0]);
        }

        foreach (var processor in processors)
        {
            try
            {
                await processor.Process(items);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "ChangeProcessError {Processor}, {Count} changes", processor.GetType().Name, items.Count);
            }
        }

        if (_logger.IsEnabled(LogLevel.Debug))
        {
            _logger.LogDebug("ChangesProcessed {Count}: {Changes}", changes.Count, string.Join(" | ", changes));
        }
    }

    /// <summary>A change as the change processors take it: its source, kind, path (Key), new path (Name) and file.</summary>
    internal static FileSystemChangeItem ToItem(FileSystemChange change)
    {
        return new FileSystemChangeItem
        {
            Entry = change.FileId,
            Context = change.ChangeType,
            Key = change.Path,
            Name = change.NewPath,
            Info = change.FileSystemInfo ?? change.NewFileSystemInfo,
        };
    }

    public void Dispose()
    {
        _changes.Writer.TryComplete();
    }
}
