/*
 * Helpers for a semantic query: they keep the query on a context, build a search request from the
 * context's mode flags, and turn ranked line results into per-file blocks of text. Ranked results
 * are grouped by file, and each hit is widened into a window of lines around it. The lines in that
 * window are then fetched and split into runs of consecutive lines. Output stops once the text
 * length gathered so far comes near the query's limit.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace VeltaZa.Backend.AI.Semantic;

internal static class gh_eval_ba1
{
    /// <summary>
    /// Stores the query on the context under the key "SemanticQuery", which is the key the reader
    /// below uses.
    /// </summary>
    public static void eval_a(gh_eval_au0 context, gh_eval_bax query) => context.eval_f("SemanticQuery", query);

    /// <summary>
    /// Returns null when the context holds nothing under that key.
    /// </summary>
    public static gh_eval_bax eval_a(gh_eval_au0 context) => context.eval_f<gh_eval_bax>("SemanticQuery", out var query) ? query : null;

    public static bool eval_b(gh_eval_j5 item) => item is gh_eval_i9;

    public static bool eval_a(gh_eval_j5 item) => item.eval_f || item.eval_i || item.eval_j;

    public static gh_eval_baw eval_a(gh_eval_au0 context, gh_eval_aca input, float threshold)
    {
        gh_eval_axl[] items = gh_eval_aq8.eval_b(context.eval_o());
        gh_eval_bav options = gh_eval_bav.eval_a;
        gh_eval_jr mode = context.eval_m();
        // Each mode flag that is present adds one option to the request; when no flag matches, the
        // request keeps only the default option.
        if (mode.HasFlag(gh_eval_jr.eval_g) || mode.HasFlag(gh_eval_jr.eval_f))
        {
            options |= gh_eval_bav.b;
        }

        if (mode.HasFlag(gh_eval_jr.eval_j))
        {
            options |= gh_eval_bav.eval_d;
        }

        if (mode.HasFlag(gh_eval_jr.eval_m))
        {
            options |= gh_eval_bav.eval_c;
        }

        // When the helper returns null, the request gets a null id array instead of an empty one.
        gh_eval_baw request = new(items?.Select((gh_eval_axl x) => x.Id).ToArray(), input, threshold, options);
        request.eval_h(context.eval_o().eval_o());
        request.eval_h(gh_eval_aq8.eval_a(context));
        return request;
    }

    public static bool eval_a(this gh_eval_bay query) => eval_a(query.c);

    public static bool eval_a(this gh_eval_a91 settings) => settings?.Type == gh_eval_a9z.All;

    /// <summary>
    /// Never reports the limit as reached when the settings type is All. Otherwise it keeps a
    /// margin of 128: with a limit of 1000, a length of 900 gives 1028 &gt; 1000, so the result is
    /// true.
    /// </summary>
    public static bool eval_a(gh_eval_bay query, int length) => eval_a(query) ? false : length + 128 > query.eval_a;

    public static async IAsyncEnumerable<gh_eval_a9r> eval_a(gh_eval_bay query, IEnumerable<gh_eval_a9t> files, IQueryable<gh_eval_a97> lines)
    {
        // The total runs across all files, so one length limit covers the whole stream.
        var totalLength = 0;
        foreach (var file in files)
        {
            var fileId = file.eval_b;
            var prefix = gh_eval_a80.eval_a(fileId);
            var fileLines = lines.Where(x => x.Id.StartsWith(prefix));
            var matches = file.eval_c.ToArray();
            // The window goes from the smallest start to the largest end of all this file's match
            // ranges.
            var firstLine = matches.Min((gh_eval_a9q x) => x.c.eval_b());
            var lastLine = matches.Max((gh_eval_a9q x) => x.c.eval_a());
            var found = await gh_eval_bk8.eval_a(fileLines.Where(x => x.Sequence >= firstLine && x.Sequence <= lastLine).OrderBy(x => x.Sequence), default);
            // A line takes the score of the match sitting on exactly that line, or -1 when the
            // line is only context.
            var infos = (from line in found
                         let match = matches.FirstOrDefault((gh_eval_a9q x) => x.b.c.eval_d == line.Sequence)
                         let info = new gh_eval_a9u(line.Id, fileId, line.Sequence, line.Text, match != null ? match.b.eval_a : -1d)
                         select info).ToArray();

            // With type All, the file's lines become one block and do not count toward the length
            // total.
            if (eval_a(query))
            {
                var block = new gh_eval_a9o(new gh_eval_a92(infos[0].eval_d, infos[infos.Length - 1].eval_d), infos);
                yield return new gh_eval_a9r(fileId, new[] { block });
                continue;
            }

            gh_eval_a9u previous = null;
            var blocks = new List<gh_eval_a9o>();
            var current = new List<gh_eval_a9u>();
            for (var i = 0; i < infos.Length; i++)
            {
                var info = infos[i];
                // The length is added before the check, so the line that crosses the limit is
                // dropped.
                totalLength += info.e.Length;
                if (eval_a(query, totalLength))
                {
                    break;
                }

                if (previous != null && info.eval_d - previous.eval_d > 1)
                {
                    blocks.Add(new gh_eval_a9o(new gh_eval_a92(current[0].eval_d, previous.eval_d), current.ToArray()));
                    current.Clear();
                }

                current.Add(info);
                previous = info;
            }

            if (current.Count > 0)
            {
                blocks.Add(new gh_eval_a9o(new gh_eval_a92(current[0].eval_d, current[current.Count - 1].eval_d), current.ToArray()));
            }

            yield return new gh_eval_a9r(fileId, blocks);

            // The partial file is still yielded before the remaining files are skipped.
            if (eval_a(query, totalLength))
            {
                break;
            }
        }
    }

    public static IEnumerable<gh_eval_a9t> eval_a(gh_eval_bay query, gh_eval_ba2[] groups) =>
        from g in groups
        let fileId = g.a
        let blocks = from item in g.b
                     let lineNum = item.c.eval_d
                     let lineCount = query.eval_b
                     let range = lineCount > 1
                         ? new gh_eval_a92(Math.Max(1, lineNum - lineCount), lineNum + lineCount)
                         : new gh_eval_a92(lineNum)
                     select new gh_eval_a9q(item, range)
        select new gh_eval_a9t(fileId, blocks);

    /// <summary>
    /// Order is the 1-based rank in the input. Grouping by file keeps the files in order of their
    /// first appearance.
    /// </summary>
    public static gh_eval_ba2[] eval_a(gh_eval_bal<gh_eval_a97>[] results)
    {
        var order = 0;
        return (from item in results.Select((gh_eval_bal<gh_eval_a97> x) => new { result = x, order = ++order })
                let info = new gh_eval_a9w<gh_eval_a9u>(item.order, gh_eval_bak.eval_a(item.result.b), CreateInfo(item.result))
                select info)
            .GroupBy(x => x.c.eval_c)
            .Select(x => new gh_eval_ba2(x.Key, x.ToArray()))
            .ToArray();
    }

    private static gh_eval_a9u CreateInfo(gh_eval_bal<gh_eval_a97> result) => new gh_eval_a9u(result.a);

    /// <summary>
    /// Adds up, for every array in vectors, the value gh_eval_fh.eval_a returns for it and vector;
    /// an empty array of vectors gives 0.
    /// </summary>
    public static float eval_a(float[][] vectors, float[] vector) => (float)vectors.Sum((float[] x) => gh_eval_fh.eval_a<float>(x, vector));
}
