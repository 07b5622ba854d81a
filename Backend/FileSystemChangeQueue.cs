/*
 * Accepts file-system change messages, turns each into a queue item and places it on one bounded
 * blocking collection that a consumer obtains through GetReader. Add first notifies the file
 * system, then builds an item according to the change kind, and finally passes the original
 * message to the handler. Every item reaches the collection through Enqueue, which checks the
 * backlog size and may refuse the item. The collection is static, so every instance writes to the
 * same queue. Items registered with the completion tracker are tracked before they are enqueued.
 */
#region using
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Priravio.Diagnostics;
using Microsoft.Extensions.Logging;
using VeltaZa.Core.FileChange;
using VeltaZa.Backend.FileSystem.Queue;

#endregion

/// <summary>
/// 文件系统的变更队列
/// </summary>
internal class FileSystemChangeQueue : IDisposable, IFileSystemChangeQueue
{
    /// <summary>
    /// Enqueue compares the current count with this limit before adding, and the collection itself
    /// is bounded to the same size.
    /// </summary>
    private const int BufferCapacity = 10000;

    /// <summary>
    /// 变更消息的来源类型
    /// </summary>
    private const MessageOrigin Origin = MessageOrigin.Local;

    /// <summary>
    /// 等待队列
    /// </summary>
    public const string WaitingQueue = "等待队列";

    /// <summary>
    /// 变更队列繁忙
    /// </summary>
    public const string TrackQueueBusys = "[ChangeQueueBusy]";

    /// <summary>
    /// Being static, this single collection is shared by every instance of the class, and
    /// RemainCount reports its shared count.
    /// </summary>
    static readonly BlockingCollection<ProcessFileChangeItem<FileSystemMessage>> _channel = new (BufferCapacity);

    public FileSystemChangeQueue(IFileSystem fileSystem, IFileSystemChangeHandler handler, ILogger<FileSystemChangeQueue> logger, IFileChangeCompletionTracker completionTracker, IFileTypeMatcher fileTypeMatcher)
    {
        _fileSystem = fileSystem;
        _handler = handler;
        _logger = logger;
        _completionTracker = completionTracker;
        _fileTypeMatcher = fileTypeMatcher;
    }

    /// <summary>
    /// 读取队列
    /// </summary>
    /// <returns></returns>
    internal BlockingCollection<ProcessFileChangeItem<FileSystemMessage>> GetReader() => _channel;

    /// <summary>
    /// 队列还剩余多少个
    /// </summary>
    public int RemainCount => _channel.Count;

    public void WaitWriterComplete()
    {
    }

    /// <summary>
    /// 处理变更消息
    /// </summary>
    public void Add(FileSystemMessage msg)
    {
        Assertion.Assert(msg.Source != null);
        try
        {
            // Any exception from Notify is caught and ignored, so the item is still queued and the
            // handler still runs.
            _fileSystem.Notify(msg);
        }
        catch (Exception)
        {
        }
        // A change kind other than these four queues nothing, but the message still reaches the
        // handler below.
        switch (msg.Change)
        {
            case FileSystemChange.Created:
                {
                    Assertion.Assert(msg.FileSystemInfo != null);
                    AddFileCreatedChange(msg.Source, msg.Path, msg.FileSystemInfo);
                    break;
                }
            case FileSystemChange.Deleted:
                {
                    AddFileDeletedChange(msg.Source, msg.Path);
                    break;
                }
            case FileSystemChange.Modified:
                {
                    Assertion.Assert(msg.FileSystemInfo != null);
                    AddFileModifiedChange(msg.Source, msg.Path, msg.FileSystemInfo);
                    break;
                }
            case FileSystemChange.Renamed:
                {
                    // The rename item keeps the message's old path and name together with the new
                    // file-system info.
                    var oldPath = msg.Path;
                    var oldName = msg.Name;
                    Assertion.Assert(msg.NewFileSystemInfo != null);
                    AddFileRenamedChange(msg.Source, oldPath, oldName, msg.NewFileSystemInfo);
                    break;
                }
        }
        try
        {
            // The handler receives the original message after the queue item is built, and any
            // exception it throws is ignored.
            _handler.Handle(msg);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// 增加一个文件创建消息
    /// </summary>
    /// <remarks>
    /// 创建文件后，总会触发“文件被修改”一次
    /// </remarks>
    public void AddFileCreatedChange(IPathSource source, string path, FileSystemInfo newFileSystemInfo)
    {
        // The path argument is not passed on; the message is built from newFileSystemInfo through
        // CreateNew instead of Create.
        AddFileChange(source, FileSystemMessage.CreateNew(0L, source, Origin, newFileSystemInfo), newFileSystemInfo);
    }

    /// <summary>
    /// 增加一个文件修改的变更
    /// </summary>
    public void AddFileModifiedChange(IPathSource source, string path, FileSystemInfo fileSystemInfo)
    {
        AddFileChange(source, FileSystemMessage.Create(0L, source, Origin, fileSystemInfo), fileSystemInfo);
    }

    public void AddFileDeletedChange(IPathSource source, string path)
    {
        // A deleted file has no file-system info, so the message is built from the path with null
        // info.
        AddFileChange(source, FileSystemMessage.Create(0L, source, Origin, path, null));
    }

    /// <summary>
    /// 增加文件重命名变更
    /// </summary>
    public void AddFileRenamedChange(IPathSource source, string oldPath, string oldName, FileSystemInfo newFileSystemInfo)
    {
        // The file type is matched from the old path and name rather than from the new info.
        MatchedFileType fileType = _fileTypeMatcher.GetMatchedFileType(oldPath, oldName);
        AddFileChange(source, FileSystemMessage.Create(0L, source, fileType, Origin, oldPath, null, oldName, newFileSystemInfo), newFileSystemInfo);
    }

    public void AddFileChange(IPathSource source, FileSystemMessage message, FileSystemInfo? fileSystemInfo = null, SyncingReplyCallback? replyAction = null, bool isWaitForComplete = false)
    {
        var item = new ProcessFileChangeItem<FileSystemMessage>(source, message, replyAction);
        if (isWaitForComplete)
        {
            // The item is registered with the tracker before Enqueue, so tracking is in place
            // before a consumer can take the item.
            _completionTracker.Track(item);
        }
        Enqueue(item);
    }

    public void AddFileChange(IPathSource source, IList<FileSystemMessage> messages, TaskCompletionSource? tcs, SyncingReplyCallback? replyAction = null, bool isWaitForComplete = false)
    {
        if (messages.Count == 0)
        {
            // An empty list queues nothing and completes tcs at once, so a caller awaiting it does
            // not wait.
            TaskCompletionHelper.Complete(tcs);
            return;
        }
        // With one message and no tcs, the single-message overload is enough; when a tcs is given,
        // a batch item is built so that it carries the tcs.
        if (messages.Count == 1 && tcs == null)
        {
            AddFileChange(source, messages[0], messages[0].FileSystemInfo, replyAction, isWaitForComplete);
            return;
        }

        var item = new ProcessFileChangeItem<FileSystemMessage>(source, messages, tcs, replyAction);
        if (isWaitForComplete)
        {
            _completionTracker.Track(item);
        }
        if (!Enqueue(item))
        {
            // When Enqueue rejects the batch, tcs is completed here because no consumer will ever
            // see the item.
            TaskCompletionHelper.Complete(tcs);
        }
    }

    /// <summary>
    /// 入队
    /// </summary>
    bool Enqueue(ProcessFileChangeItem<FileSystemMessage> item)
    {
        // For example, at 2500 pending items the "still waiting" error is logged and the item is
        // added. At 5000 the warning is logged instead, because 5000 is above 3000 and divisible
        // by 1000. At 10000 the item is refused and false is returned.
        int backlogsCount = _channel.Count;

        if (backlogsCount > 1000)
        {
            if (backlogsCount >= BufferCapacity)
            {
                _logger.LogError("[ChangeQueueBusy]等待队列 队列积压太多（ {Count} 个），已取消当前变更处理 {Path} ", backlogsCount, item.First.Path);
                return false;
            }
            if (backlogsCount > 3000 && backlogsCount % 1000 == 0)
            {
                _logger.LogWarning("[ChangeQueueBusy]等待队列 队列积压太多（ {Count} 个），最后一个是 {Path} ", backlogsCount, item.First.Path);
            }
            else
            {
                _logger.LogError("[ChangeQueueBusy]等待队列 有 {Count} 个变更仍在队列等待", backlogsCount);
            }
        }
        _channel.Add(item);
        return true;
    }

    public MatchedFileType GetMatchedFileType(NormalChange fileChange, IPathSource source)
    {
        return _fileTypeMatcher.GetMatchedFileType(fileChange, source);
    }

    /// <summary>
    /// 释放
    /// </summary>
    public void Dispose()
    {
        Dispose(true);
    }

    /// <summary>
    /// 释放资源
    /// </summary>
    /// <param name="disposing"></param>
    private void Dispose(bool disposing)
    {
        // A repeated Dispose returns here. The only effect of disposing is setting the flag, and
        // the collection is left open.
        if (Volatile.Read(ref _isDisposed))
        {
            return;
        }

        if (disposing)
        {
            Volatile.Write(ref _isDisposed, true);
        }
    }
    #region field1

    /// <summary>
    /// 文件系统
    /// </summary>
    private IFileSystem _fileSystem;
    /// <summary>
    /// 处理器
    /// </summary>
    private readonly IFileSystemChangeHandler _handler;

    /// <summary>
    /// 等待完成的变更跟踪
    /// </summary>
    private readonly IFileChangeCompletionTracker _completionTracker;

    /// <summary>
    /// 是否已经释放
    /// </summary>
    private bool _isDisposed;

    /// <summary>
    /// 日志系统
    /// </summary>
    private readonly ILogger<FileSystemChangeQueue> _logger;

    /// <summary>
    /// 文件类型匹配
    /// </summary>
    private readonly IFileTypeMatcher _fileTypeMatcher;

    #endregion

    #region doNot


    /// <summary>
    /// 检查类是否已被释放。
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void CheckDisposed()
    {
        // Once the flag is set by Dispose, this throws ObjectDisposedException with the class's
        // full name.
        if (_isDisposed)
        {
            throw new ObjectDisposedException(GetType().FullName);
        }
    }
    #endregion
}
