/*
 * Turns search results into a stream of HTML-encoded strings, one per result or per fragment, and
 * wraps stronger matches in red-tinted emphasis. The string overload tokenizes the query into a
 * context and passes it to the context overload. That overload embeds the query once, then either
 * passes each result's text through encoded, emphasizes it whole, or splits it and scores each
 * fragment against the query embedding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Priravio.Text.Split;
using VeltaZa.SearchEngine;

internal class SemanticHighlighter {
    private gh_eval_bbo embeddingService;
    private gh_eval_km tokenizer;

    public SemanticHighlighter(gh_eval_bbo embeddingService, gh_eval_km tokenizer) {
        this.embeddingService = embeddingService;
        this.tokenizer = tokenizer;
    }


    public IAsyncEnumerable<string> Highlight(string query, gh_eval_ba2 results) {
        var tokenOptions = new gh_eval_h6();
        tokenOptions.eval_l(false);
        tokenOptions.eval_n(false);
        tokenOptions.eval_a(WordTokenMergeType.Dword);
        gh_eval_iq wordsbox = tokenizer.eval_cz(query, tokenOptions, null);
        var context = new gh_eval_a70(query, wordsbox);

        return Highlight(context, results);
    }

    public async IAsyncEnumerable<string> Highlight(gh_eval_a70 context, gh_eval_ba2 results) {
        gh_eval_a9w<gh_eval_a9u>[] items = results.b;

        gh_eval_iq words = context.eval_a();
        if (words == null || words.eval_e <= 0) {
            var retokenizeOptions = new gh_eval_h6();
            retokenizeOptions.eval_l(false);
            retokenizeOptions.eval_n(false);
            tokenizer.eval_cz(context.eval_c(), retokenizeOptions, null);
        }

        // The query embedding is computed once before the loop and reused for every fragment
        // comparison.
        gh_eval_a7x queryEmbedding = await embeddingService.eval_b(context.eval_c(), true);

        foreach (gh_eval_a9w<gh_eval_a9u> item in items) {

            // Results scoring below 0.4 are emitted whole and encoded, with no splitting or
            // embedding calls.
            if (item.eval_a < 0.4000000059604645) {
                yield return WebUtility.HtmlEncode(item.c.e);
                continue;
            }

            StringFragment[] fragments = TextSplitUtility.Split(item.c.e, new SplitOption(128, default)).ToArray();

            if (fragments.Length == 1) {
                // A score of exactly 0.4 passes the earlier check but fails this one, so that text
                // is encoded plainly.
                if (item.eval_a > 0.4000000059604645) {
                    yield return Emphasize(item.eval_a, item.c.e);
                }
                else {
                    yield return WebUtility.HtmlEncode(item.c.e);
                }
                continue;
            }

            for (int i = 0; i < fragments.Length; i++) {
                var fragment = fragments[i];
                string text = gh_eval_we.eval_c(fragment.Text);

                // Each fragment costs one awaited embedding call, made one after another.
                gh_eval_a7x fragmentEmbedding = await embeddingService.eval_b(text, true);
                double score = Similarity(queryEmbedding, fragmentEmbedding);
                if (score > 0.4000000059604645) {
                    yield return Emphasize(score, text);
                    continue;
                }

                yield return WebUtility.HtmlEncode(text);
            }
        }
    }

    private static string Emphasize(double score, string text) {
        // The red channel is 255 times the score, so a score of 0.5 gives rgb(127.5,0,0); the text
        // is encoded inside the tag.
        return $"<em class='highlight-word' style='color:rgb({255d * score},0,0)'>{WebUtility.HtmlEncode(text)}</em>";
    }


    private double Similarity(gh_eval_a7x first, gh_eval_a7x second) {
        return gh_eval_fh.eval_a<float>(first.eval_b, second.eval_b);
    }
}
