/*
 * Compares a batch of file system items with the stored entries found for their full paths, and
 * records what differs as changes. Items with no stored entry are added. Files whose last-write
 * time differs from the stored value get a block state and are queued as updated entries. Each
 * queued change goes into the unit of work and into a shared change list, which is flushed once it
 * holds 200 pairs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace VeltaZa.Backend.FileSystem;

internal partial class FileSystemChangeScanner : IDisposable
{
    private sealed partial class DirectoryScanContext
    {
        public async Task<IEnumerable<FileSystemInfo>> ProcessAsync(IList<FileSystemInfo> items)
        {
            var knownEntries = await Owner._entryStore.GetByPathsAsync(items.Select(x => x.FullName));

            foreach (var fsInfo in items)
            {
                FileSystemEntry existing = null;
                // A null or empty lookup result leaves every item treated as unknown.
                if (knownEntries != null && knownEntries.Count > 0)
                {
                    existing = knownEntries.FirstOrDefault(x => x.Path == fsInfo.FullName);
                }

                if (existing == null)
                {
                    await Owner.AddEntryAsync(Root, fsInfo, Changes, IsNew);
                    ProcessedCount++;
                }
                else if (fsInfo is FileInfo && existing.LastWriteAtUtc != fsInfo.LastWriteTimeUtc)
                {
                    // Only files reach here, so a directory that is already stored is never queued
                    // again.
                    var path = existing.Path;
                    var subPath = PathUtility.GetSubPath(Root, path);
                    var changeType = ChangeTypeResolver.Resolve(existing);
                    var blockState = Owner.CreateBlockState(Root, existing, changeType, path, subPath);
                    // Passing false makes the entry an update rather than an insert.
                    await Owner.AddChangeAsync(Changes, existing, blockState, false);
                    ProcessedCount++;
                }
            }

            return items;
        }
    }

    private async ValueTask AddChangeAsync(
        IList<(FileSystemEntry Entry, FileSystemChangeBlockState State)> changes,
        FileSystemEntry entry,
        FileSystemChangeBlockState blockState,
        bool isNew)
    {
        if (isNew)
        {
            _unitOfWork.Insert(entry);
        }
        else
        {
            _unitOfWork.Update(entry);
        }

        _unitOfWork.Insert(blockState);
        changes.Add((entry, blockState));

        // For example, the 200th pair added triggers a flush before the method returns.
        if (changes.Count >= 200)
        {
            _logger.LogInformation(
                "ChangeBufferBatchFlush EffectPath: {EffectPath}, SubPath: {SubPath}, EntityCount: {EntityCount}",
                blockState.Path,
                entry.Path,
                _unitOfWork.GetSession().GetStatistics().EntityCount);
            await FlushChangesAsync(changes);
        }
    }

    private async Task DeleteChangeAsync(FileSystemChange change)
    {
        // Block states with this change's id are removed before the change itself.
        _blockStateRepository.DeleteWhere(x => x.ChangeId == change.Id);
        await _changeRepository.DeleteAsync(change);
    }
}
