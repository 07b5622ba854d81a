/*
 * Turns retrieved chunks into a text context and a question prompt. Build groups chunk entries by
 * key, and within each group GroupAndDeduplicate sorts blocks by start line and merges those whose
 * ranges overlap. BuildContext then joins each block's lines, with separators between blocks, and
 * BuildPrompt puts that context and the question into a fixed instruction. BuildFromEntries joins
 * entries and blocks as given, with no merging.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VeltaZa.Backend.AI.Semantic.Contracts;

namespace VeltaZa.Backend.AI.Semantic.Qa;

internal class ContextBuilder
{
    /// <summary>
    /// 按起始行排序并合并重叠的文本块
    /// </summary>
    public static IEnumerable<TextBlock> GroupAndDeduplicate(IEnumerable<Entry> scored)
    {
        TextBlock current = default;
        var index = 0;
        foreach (var block in OrderByStart(scored))
        {
            // The first block only seeds the running block, so nothing is yielded before a second
            // block is compared.
            if (index == 0)
            {
                current = block;
            }
            else if (block.Range.Start > current.Range.End)
            {
                yield return current;
                current = block;
            }
            else
            {
                // A block starting on or before the current end is merged. For example, [3,8] and
                // [5,12] give [3,12] with the second block's lines, because the kept lines come
                // from whichever block ends later, and from the incoming block on a tie.
                var end = Math.Max(current.Range.End, block.Range.End);
                current = new TextBlock(
                    new LineRange(current.Range.Start, end),
                    current.Range.End > block.Range.End ? current.Lines : block.Lines);
            }

            index++;
        }

        // On empty input current stays default, so nothing is yielded.
        if (current.Range != default)
        {
            yield return current;
        }
    }

    public static List<TextBlock> GroupAndDeduplicateToList(IEnumerable<Entry> scored)
    {
        var blocks = OrderByStart(scored);
        var result = new List<TextBlock>();
        if (!blocks.Any())
        {
            return result;
        }

        var current = blocks.First();
        // The first block is also the first one in the loop, so it merges with itself and replaces
        // result[0] unchanged.
        result.Add(current);
        var index = 0;
        foreach (var block in blocks)
        {
            if (block.Range.Start <= current.Range.End)
            {
                var end = Math.Max(current.Range.End, block.Range.End);
                current = new TextBlock(
                    new LineRange(current.Range.Start, end),
                    current.Range.End > block.Range.End ? current.Lines : block.Lines);
                result[index] = current;
            }
            else
            {
                result.Add(block);
                current = block;
                index++;
            }
        }

        return result;
    }

    private static IEnumerable<TextBlock> OrderByStart(IEnumerable<Entry> entries)
    {
        // Blocks are taken once for each line they hold, so blocks with no lines drop out.
        return from entry in entries
               from block in entry.Blocks
               from line in block.Lines
               orderby block.Range.Start
               select block;
    }

    public static string BuildFromEntries(IEnumerable<Entry> topEntries)
    {
        return string.Join("\r\n==========\r\n", topEntries.Select(x =>
            string.Join("\r\n---------\r\n", x.Blocks.Select(b =>
                string.Join("\r\n", b.Lines.Select(l => l.Text))))));
    }

    public static string BuildContext(IEnumerable<TextBlock> scored, MetaData metaOptions)
    {
        return string.Join("\r\n--------\r\n", scored.Select(x =>
            string.Join("\r\n", x.Lines.Select(pp =>
                (int)metaOptions.DiagnosticsLevel > 0 && Math.Abs(pp.Score - -1d) > 0.00000001
                    ? $"[Score {pp.Score}] {pp.Text}"
                    : pp.Text))));
    }

    public static string? Build<TCon>(IList<RetrievedChunk<TCon>> filtered, MetaData metaOptions)
    {
        if (filtered == null || filtered.Count <= 0)
        {
            return null;
        }

        return BuildContext(
            filtered.Select(x => x.Entry)
                .GroupBy(x => x.Key)
                .SelectMany(GroupAndDeduplicate),
            metaOptions);
    }

    public static string BuildPrompt<TCon>(RetrievalResult<TCon> filtered, UserQuery query, MetaData metaOptions)
    {
        var context = Build(filtered.Chunks, metaOptions);
        // The prompt, written in Chinese, tells the model to use only the listed facts and to
        // restate the question first. A null context from Build becomes empty text here.
        return $"回答问题时只考虑以下事实\r\n在回答问题时开头复述问题\r\n问题: {query.Text}\r\n事实:\r\n{context}\r\n";
    }
}
