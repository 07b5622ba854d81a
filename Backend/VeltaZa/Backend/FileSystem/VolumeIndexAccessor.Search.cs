using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Indexing.Engine.QueryEngine.Fuzzy;
using Priravio.Collections.Pagination;
using VeltaZa.Backend.FileSystem.Entities;
using VeltaZa.Backend.FileSystem.Services;

namespace VeltaZa.Backend.FileSystem;

internal partial class VolumeIndexAccessor
{
    /// <summary>The first record number of the volume's own files: those below are NTFS metadata files ($MFT...).</summary>
    private const uint FirstUserRecord = 16;

    /// <summary>The record number of $Extend, the folder of the later metadata files ($Reparse, $ObjId...).</summary>
    private const uint ExtendRecord = 11;

    /// <summary>
    /// The volume's files and folders whose names hold the query's text (case and width aside), best first
    /// (<see cref="NtfsHitComparer"/>), as the page asks; an empty page while the volume has no index.
    /// </summary>
    private async ValueTask<PaginatedResult<ScoredHit<UsnRecordListItem>>> SearchAsync(VolumeNameSearchRequest query, VolumeSearchScope callback)
    {
        var database = await _service.GetDatabaseAsync();
        var text = VolumeNameNormalizer.Normalize(query.Text, true);
        if (database == null || string.IsNullOrEmpty(text))
        {
            return new PaginatedResult<ScoredHit<UsnRecordListItem>>(query.Pagination, 0, Array.Empty<ScoredHit<UsnRecordListItem>>());
        }

        var hits = Find(text, callback);
        hits.RemoveAll(hit => query.DirectoryFilters?.Passes(hit.Item.Path) == false);
        hits.Sort(NtfsHitComparer.Instance);
        hits.Reverse();
        var page = query.Pagination;
        return new PaginatedResult<ScoredHit<UsnRecordListItem>>(page, hits.Count, hits.Skip(page.SkipCount).Take(page.TakeCount).ToArray());
    }

    private unsafe List<ScoredHit<UsnRecordListItem>> Find(string text, VolumeSearchScope callback)
    {
        var hits = new List<ScoredHit<UsnRecordListItem>>();
        var line = VolumeNameNormalizer.ToIndexLine(text);
        var query = new LineMatchQuery(new LinePattern(line), line.Replace(" ", ""), true);
        using (var read = _service.OpenRead(new VolumeIndexReadOptions()))
        using (var ancestors = new NtfsEntryStore())
        {
            var lines = read.Files.PinyinFull;
            uint lineOffset = 0;
            var range = read.Options.GetRange();
            for (var index = range.First; index <= range.Last; index++)
            {
                callback.CancellationToken.ThrowIfCancellationRequested();
                // the node's name line: the lines stand in record order, one a node
                if (lineOffset + LineEntryHeader.HeaderSize > lines.GetSize())
                {
                    break;
                }

                var entry = lines.GetEntry(lineOffset);
                if (entry->PrimaryLength == 0 || entry->Id != (uint)index)
                {
                    continue;
                }

                var bucket = new LineBucket(1, lineOffset);
                lineOffset += entry->GetEntrySize();
                var node = read.Resolver.GetNode((uint)index);
                if (node.IsEmpty() || node.a->NodeIndex < FirstUserRecord || node.a->ParentNodeIndex == ExtendRecord)
                {
                    continue;
                }

                var score = LineMatchScorer.Score(in query, node.GetNameSpan(), in bucket, in lines).Score;
                if (score <= 0f)
                {
                    continue;
                }

                var file = new UsnRecordListItem(node, read.Resolver.GetAncestors(node, ancestors), _entry.Name);
                file.Path = file.Path;
                hits.Add(new ScoredHit<UsnRecordListItem>(file, score));
            }
        }

        return hits;
    }
}
