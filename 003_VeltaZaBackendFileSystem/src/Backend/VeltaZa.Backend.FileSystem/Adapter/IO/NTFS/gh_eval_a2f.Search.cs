using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Priravio.Collections.Pagination;
using VeltaZa.Backend.FileSystem.Entities;
using VeltaZa.Backend.FileSystem.Services;

namespace VeltaZa.Backend.FileSystem;

internal partial class gh_eval_a2f
{
    /// <summary>The first record number of the volume's own files: those below are NTFS metadata files ($MFT...).</summary>
    private const uint FirstUserRecord = 16;

    /// <summary>The record number of $Extend, the folder of the later metadata files ($Reparse, $ObjId...).</summary>
    private const uint ExtendRecord = 11;

    /// <summary>
    /// The volume's files and folders whose names hold the query's text (case and width aside), best first
    /// (<see cref="gh_eval_azm"/>), as the page asks; an empty page while the volume has no index.
    /// </summary>
    private async ValueTask<PaginatedResult<gh_eval_jn<gh_eval_a17>>> SearchAsync(gh_eval_aut query, gh_eval_azt callback)
    {
        var database = await _service.eval_n();
        var text = gh_eval_a2n.eval_a(query.eval_a, true);
        if (database == null || string.IsNullOrEmpty(text))
        {
            return new PaginatedResult<gh_eval_jn<gh_eval_a17>>(query.eval_b, 0, Array.Empty<gh_eval_jn<gh_eval_a17>>());
        }

        var hits = Find(text, callback);
        hits.Sort(gh_eval_azm.eval_a);
        hits.Reverse();
        var page = query.eval_b;
        return new PaginatedResult<gh_eval_jn<gh_eval_a17>>(page, hits.Count, hits.Skip(page.SkipCount).Take(page.TakeCount).ToArray());
    }

    private unsafe List<gh_eval_jn<gh_eval_a17>> Find(string text, gh_eval_azt callback)
    {
        var hits = new List<gh_eval_jn<gh_eval_a17>>();
        using (var read = _service.eval_a(new gh_eval_a19()))
        using (var ancestors = new NtfsEntryStore())
        {
            var range = read.eval_a.eval_b();
            for (var index = range.a; index <= range.b; index++)
            {
                callback.eval_a.ThrowIfCancellationRequested();
                var node = read.eval_b.a((uint)index);
                if (node.eval_c() || node.a->eval_d < FirstUserRecord || node.a->eval_e == ExtendRecord)
                {
                    continue;
                }

                var score = Score(gh_eval_a2n.eval_a(node.eval_a(), true), text);
                if (score <= 0f)
                {
                    continue;
                }

                var file = new gh_eval_a17(node, read.eval_b.eval_a(node, ancestors), _entry.Name);
                file.Path = file.Path;
                hits.Add(new gh_eval_jn<gh_eval_a17>(file, score));
            }
        }

        return hits;
    }

    /// <summary>The share of the name the text covers, doubled when the name starts with it; 0 when it holds none.</summary>
    private static float Score(string name, string text)
    {
        var at = name.IndexOf(text, StringComparison.Ordinal);
        if (at < 0)
        {
            return 0f;
        }

        var share = (float)text.Length / name.Length;
        return at == 0 ? share * 2f : share;
    }
}
