/*
 * Tokenizes a set of text sources into one batch of equal-width model inputs. Each sequence is cut
 * at 512 tokens, and the longest cut length becomes the batch width. Shorter rows are right-padded
 * with zeros, so their attention masks read 1 for real tokens and 0 for padding. The fragment
 * overload wraps each fragment with a float of 0 and reuses the batch path.
 */
using Collections.Pooled;
using Priravio.Text.Split;
using System;
using System.Collections.Generic;
using System.Linq;

class gh_eval_bbi
{
    private const int MaxTokenCount = 512;

    public static gh_eval_ba8 eval_a(IEnumerable<gh_eval_bbp> sources, gh_eval_a8g tokenizer)
    {
        var batch = new gh_eval_bbg(sources.Select(source => new gh_eval_bbh(source, tokenizer.eval_n3(gh_eval_bbp.eval_b(source)).ToPooledList())).ToPooledList());
        // Takes the widest row after truncation, so token counts 3 and 700 give min(512,3)=3 and
        // min(512,700)=512, and the width is 512.
        var maxLength = batch.eval_a.Max(entry => Math.Min(MaxTokenCount, entry.eval_b.Count));
        return new gh_eval_ba8(CreateInputs(batch, maxLength), batch.eval_a.Count, maxLength, batch);
    }

    public static long[] eval_a(gh_eval_a8g tokenizer, string text)
    {
        return [.. tokenizer.eval_n3(text).Select(token => token.eval_b)];
    }

    private static IEnumerable<gh_eval_bbl> CreateInputs(gh_eval_bbg batch, int maxLength)
    {
        foreach (var entry in batch.eval_a)
        {
            var source = entry.eval_a;
            var tokens = entry.eval_b;
            // With width 512, a 3-token row gets 509 zeros, and that one padding list fills both
            // the ids and the mask.
            using var padding = Enumerable.Repeat(0L, maxLength - Math.Min(MaxTokenCount, tokens.Count)).ToPooledList();
            var inputIds = tokens.Take(MaxTokenCount).Select(token => token.eval_b).Concat(padding).ToArray();
            var tokenTypeIds = (long[]?)null;
            var attentionMask = tokens.Take(MaxTokenCount).Select(token => 1L).Concat(padding).ToArray();
            yield return new gh_eval_bbl(inputIds, attentionMask, tokenTypeIds, source);
        }
    }

    public static gh_eval_ba8 eval_a(ICollection<StringFragment> fragments, gh_eval_a8g tokenizer) => eval_a(fragments.Select(static fragment => new gh_eval_bbp(fragment, 0f)), tokenizer);

    /// <summary>
    /// Unlike the batch path, this does not cap the ids at 512 or pad them.
    /// </summary>
    public static gh_eval_bbl eval_a(StringFragment fragment, gh_eval_a8e tokenizer)
    {
        var inputIds = eval_a((gh_eval_a8g)tokenizer, fragment.Text);
        var attentionMask = Enumerable.Repeat(1L, inputIds.Length).ToArray();
        var tokenTypeIds = (long[]?)null;
        return new gh_eval_bbl(inputIds, attentionMask, tokenTypeIds, new gh_eval_bbp(fragment, 0f));
    }
}
