/*
 * Scans a list of file system items in chunks and compares each one, by full path, with the stored
 * entries. An item with no stored entry becomes a created effect. A file whose stored last-write
 * time differs gets a fresh snapshot and a modified effect. Pending modifications are saved once
 * per chunk, progress is reported as the change count grows, and every stored entry that was found
 * is recorded in a trace.
 */
using System.IO;
using Priravio.Diagnostics;
using Priravio.Domain;
using Priravio.Domain.Specifications;
using Study.Backend.Core.Extension;
using Study.Backend.Core.FileConvert.Util;
using Study.Backend.Core.Search.Domain.EntityBase;
using Study.Backend.FileSystem.Contract.Effect.Dto;
using Study.Backend.FileSystem.Contract.Setting.Setting.P;
using Study.Backend.FileSystem.Entity.Effect.Domain.EntityEffectBase;
using Study.Backend.FileSystem.Entity.Entry.Domain;
using Study.Backend.FileSystem.Entity.EntryGroup.Domain;
using Study.Backend.FileSystem.Entity.EntrySnapshot.Domain;
using Study.Backend.FileSystem.Entity.Label.Domain;
using Study.Backend.FileSystem.Entity.LabelItem.Domain;
using Study.Backend.FileSystem.Entity.Note.Domain;
using Study.Backend.FileSystem.Entity.Relation.Domain;
using Study.Backend.FileSystem.Entity.Representation.Domain;
using Study.Backend.FileSystem.Entity.Setting.Domain;
using Study.Backend.FileSystem.Entity.Setting.Specs;
using Study.Backend.FileSystem.Event;
using Study.Backend.Indexing.Contract.IndexSearch;
using Study.Backend.Indexing.Domain.FileSystemIndexing.Entity;

namespace Study.Backend.FileSystem.Entity;

internal partial class FileSystemChangeDomainService : IDisposable
{
    private async Task _detectChangesWithIgnore(FileSystemChangeContext context, IList<FileSystemInfo> fileSystemInfos, FileSystemScanOption option, int totalCount)
    {
        // The chunk size bounds each path lookup. For example, 250 items give chunks of 100, 100
        // and 50, and each chunk is awaited in turn, so chunks never overlap.
        const int EffectRangeSize = 100;
        int count = 0;
        // The local function captures this list, so the add methods append to the same list for
        // every chunk.
        List<(EntryEntity notExist, EntrySnapshotEntity should)> modifieds = [];

        foreach (var range in fileSystemInfos.Chunk(EffectRangeSize))
        {
            await SaveAllCreatedOrModifiedEffectAsync(range);
        }

        async Task<IEnumerable<FileSystemInfo>> SaveAllCreatedOrModifiedEffectAsync(IList<FileSystemInfo> range)
        {
            Assertion.Assert(range.Count <= EffectRangeSize);
            var entities = await _entryRepository.FindByPathsAsync(range.Select(static s => s.FullName));

            foreach (var f in range)
            {
                EntryEntity? e = null;
                // A null or empty lookup result leaves e null, so every item in the chunk is
                // treated as created.
                if (entities != null && entities.Count > 0)
                {
                    e = entities.FirstOrDefault(s => s.Path == f.FullName);
                }

                if (e == null)
                {
                    await AddCreatedEffectAsync(context, f, modifieds, option);
                    count++;
                }
                else if (f is FileInfo && e.LastWriteAtUtc != f.LastWriteTimeUtc)
                {
                    // Only files are compared by last-write time, so a directory that already has
                    // a stored entry produces no effect. The snapshot is built from the stored
                    // entry's own type and path.
                    var type = EntryTypeHelper.ToFileSystemType(e);
                    var should = CreateFileSystemSnapshotEntity(context, e, type, e.Path, null);
                    await AddModifiedEffectAsync(modifieds, e, should, false);
                    count++;
                }

                // count grows only for created or modified items, so unchanged items never advance
                // progress; a report happens whenever count is a multiple of 1000.
                if (count % 1000 == 0)
                {
                    ReportProgress(context, count, totalCount);
                }
            }

            if (modifieds.Count > 0)
            {
                await SaveAllAsync(modifieds);
            }

            if (entities != null)
            {
                foreach (var v in entities)
                {
                    // Every entry matched by path is recorded, whether or not it changed.
                    _detectChangesWithIgnoreTrace.Record(v);
                }
            }

            return range;
        }
    }
}
