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
        var database = await _service.eval_n();
        var text = VolumeNameNormalizer.eval_a(query.eval_a, true);
        if (database == null || string.IsNullOrEmpty(text))
        {
            return new PaginatedResult<ScoredHit<UsnRecordListItem>>(query.eval_b, 0, Array.Empty<ScoredHit<UsnRecordListItem>>());
        }

        var hits = Find(text, callback);
        hits.Sort(NtfsHitComparer.eval_a);
        hits.Reverse();
        var page = query.eval_b;
        return new PaginatedResult<ScoredHit<UsnRecordListItem>>(page, hits.Count, hits.Skip(page.SkipCount).Take(page.TakeCount).ToArray());
    }

    private unsafe List<ScoredHit<UsnRecordListItem>> Find(string text, VolumeSearchScope callback)
    {
        var hits = new List<ScoredHit<UsnRecordListItem>>();
        var line = VolumeNameNormalizer.eval_b(text);
        var query = new LineMatchQuery(new LinePattern(line), line.Replace(" ", ""), true);
        using (var read = _service.eval_a(new VolumeIndexReadOptions()))
        using (var ancestors = new NtfsEntryStore())
        {
            var lines = read.c.eval_d;
            uint lineOffset = 0;
            var range = read.eval_a.eval_b();
            for (var index = range.a; index <= range.b; index++)
            {
                callback.eval_a.ThrowIfCancellationRequested();
                // the node's name line: the lines stand in record order, one a node
                if (lineOffset + LineEntryHeader.eval_b > lines.eval_g())
                {
                    break;
                }

                var entry = lines.eval_c(lineOffset);
                if (entry->eval_d == 0 || entry->eval_a != (uint)index)
                {
                    continue;
                }

                var bucket = new LineBucket(1, lineOffset);
                lineOffset += entry->eval_h();
                var node = read.eval_b.a((uint)index);
                if (node.eval_c() || node.a->eval_d < FirstUserRecord || node.a->eval_e == ExtendRecord)
                {
                    continue;
                }

                var score = LineMatchScorer.Score(in query, node.eval_b(), in bucket, in lines).a;
                if (score <= 0f)
                {
                    continue;
                }

                var file = new UsnRecordListItem(node, read.eval_b.eval_a(node, ancestors), _entry.Name);
                file.Path = file.Path;
                hits.Add(new ScoredHit<UsnRecordListItem>(file, score));
            }
        }

        return hits;
    }
}
