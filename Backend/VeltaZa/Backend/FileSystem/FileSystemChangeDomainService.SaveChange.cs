// ReSharper disable CheckNamespace

namespace VeltaZa.Backend.FileSystem;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using Collections.Pooled;
using Microsoft.Extensions.Logging;
using NHibernate;
using Priravio.Diagnostics;

// ReSharper restore CheckNamespace

partial class FileSystemChangeDomainService
{
    async IAsyncEnumerable<FileSystemChangeActionModel> SaveChangeAsync(FileSystemChangeEvent changeEvent,
                                                                        FileSystemInfo? fileSystemInfo,
                                                                        FileSystemChangeOptions? options)
    {
        // NHibernate's manual flush mode means every Save and Update below stays pending in the
        // session until the single FlushAsync after the loop, so all actions from one event are
        // written together.
        Assertion.Assert(_session.FlushMode == FlushMode.Manual);

        var changeActionCount = 0;
        // Actions are produced lazily, and each is persisted and yielded before the next is
        // pulled; if the consumer stops enumerating early, the code after the loop, including the
        // flush, does not run.
        await foreach (var changeAction in CreateChangeActionStreamAsync(changeEvent, fileSystemInfo)) {
            // Post-increment compares the old count: actions one to ten see 0 to 9 and are
            // handled, while the eleventh sees 10, is logged and ends the loop, so at most ten
            // actions are saved per event.
            if (changeActionCount++ == 10) {         // 文件操作行为是否不合法
                _logger.LogError("IllegalChangeStateTooManyChangeAction Path: {Path}, ChangeType: {ChangeType}, NewPath : {NewPath}", fileSystemInfo?.FullName ?? changeEvent.FullName, changeEvent.ChangeType, changeEvent.NewPath);
                break;
            }

            // Checked before each action and again before the flush, with the same limit both
            // times.
            CheckBatchLimit(2100);

            var fileSystemChangeTime = changeAction.ChangeTime;
            var changeEntity = FileSystemChangeEntity.Create(changeAction);
            var changeType = changeAction.ChangeType;

            switch (changeType) {
                case FileSystemChangeType.Created:
                    {
                        var fileEntity = changeAction.FileObject;
                        Assertion.Assert(changeAction.FileSystemInfo != null);
                        Assertion.Assert(fileEntity != null);
                        // A new entity must be unversioned and not yet tracked; after ApplyTo
                        // below, both it and the change record are expected at version 1.
                        Assertion.Assert(fileEntity is { Version: 0, LatestVersion: 0 });
                        Assertion.Assert(!_dbSession.Contains(fileEntity));
                        _dbSession.Save(fileEntity);                        // 挂载以正确初始化
                        Query_FileInfo_RefreshValue(changeAction, fileEntity);

                        changeEntity.ApplyTo(fileEntity);
                        changeAction.FileObject = fileEntity;

                        Assertion.Assert(changeAction.FileObject == fileEntity);
                        Assertion.Assert(fileEntity.LatestVersion == 1);
                        Assertion.Assert(changeEntity.FileVersion == 1);
                        break;
                    }
                case FileSystemChangeType.Deleted:
                    {
                        var fileEntity = changeAction.FileObject;
                        // A deleted entry may have no tracked entity, in which case only the
                        // change record is saved.
                        if (fileEntity != null)
                            Query_FileInfo_RefreshValue(changeAction, fileEntity);
                        break;
                    }
                case FileSystemChangeType.Modified:
                    {
                        Assertion.Assert(changeAction.FileObject != null);
                        Query_FileInfo_RefreshValue(changeAction, changeAction.FileObject);

                        // Update marks the refreshed entity for writing at the flush.
                        _dbSession.Update(changeAction.FileObject);
                        break;
                    }
                case FileSystemChangeType.Renamed:
                    {
                        Assertion.Assert(changeAction.FileObject != null);
                        Assertion.Assert(changeAction.NewPath != null);
                        Query_FileInfo_RefreshValue(changeAction, changeAction.FileObject);

                        // The refresh happens before Rename so the stored values come from the old
                        // path's entity.
                        changeAction.FileObject.Rename(changeAction.NewPath);
                        _dbSession.Update(changeAction.FileObject);
                        break;
                    }
                default:
                    // Any change type not listed has no persistence rule and aborts the stream.
                    throw new ArgumentOutOfRangeException();
            }

            // The change record is saved after the file entity is handled, so it carries the
            // version that ApplyTo set for creations.
            _dbSession.Save(changeEntity);
            var affectedCount = 0;

            // Scanning is the default: it runs when no options are given and is skipped only when
            // ScanDirectory is false.
            if (options is null || options.ScanDirectory) {
                switch (changeAction.ChangeType) {
                    case FileSystemChangeType.Created:
                        // A newly created directory is synced recursively, while a modified or
                        // renamed one is synced only at its top level.
                        if (changeAction.FileSystemInfo is DirectoryInfo { Exists: true } createdDirectory)
                            affectedCount = await SyncDirectoryAsync(createdDirectory, SearchOption.AllDirectories, changeEntity, fileSystemChangeTime);
                        break;
                    case FileSystemChangeType.Modified:
                        if (changeAction.FileSystemInfo is DirectoryInfo { Exists: true } modifiedDirectory)
                            affectedCount = await SyncDirectoryAsync(modifiedDirectory, SearchOption.TopDirectoryOnly, changeEntity, fileSystemChangeTime);
                        break;
                    case FileSystemChangeType.Renamed:
                        if (changeAction.NewFileSystemInfo is DirectoryInfo { Exists: true } renamedDirectory)
                            affectedCount = await SyncRenamedDirectoryAsync(renamedDirectory, SearchOption.TopDirectoryOnly, changeEntity, fileSystemChangeTime);
                        break;
                    case FileSystemChangeType.Deleted:
                        // For deletions the directory test uses the recorded entry type rather
                        // than a DirectoryInfo check.
                        if (changeEntity.FileType == FileSystemEntryType.Directory) {
                            // Children are collected into the buffer and counted one by one;
                            // whatever remains in the buffer afterwards is passed to Query in one
                            // call.
                            var buffer = new List<(FileSystemObjectEntity, FileSystemDirectoryChangeEntity)>(200);
                            await foreach (var (childEntity, childChange) in EnumerateDeletedChildrenAsync(changeEntity, fileSystemChangeTime)) {
                                await BufferDeletedChildAsync(buffer, childEntity, childChange, false);
                                affectedCount++;
                            }

                            if (buffer.Count > 0)
                                await Query(buffer);
                        }
                        break;
                }

                // The change record is updated only when at least one child was affected, so its
                // count stays unset otherwise.
                if (affectedCount > 0) {
                    changeEntity.SetAffectedCount(affectedCount);
                    _dbSession.Update(changeEntity);
                }
            }

            yield return new FileSystemChangeActionModel(changeAction, changeEntity, affectedCount);
        }

        CheckBatchLimit(2100);

        try {
            await _dbSession.FlushAsync();
        }
        catch (Exception ex) when (_exceptionMonitor.Observe(ex)) {
            throw;
        }
    }
}
