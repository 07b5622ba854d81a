/*
 * Converts a batch of search queries into vector queries for semantic search. Queries may first
 * have their "Path" field mapped to "Name", and are then filtered by gh_eval_ba1.eval_a; the
 * method returns null if none remain or none uses semantic mode. It gathers the distinct texts
 * that need embeddings, which come from query text and from tag expansion, and embeds them in one
 * call. It then builds one gh_eval_i9 per query with any tag queries nested inside, and finishes
 * by passing the results through gh_eval_bao.eval_b with a raw-tag hit counter.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System;
using System.Linq;
using VeltaZa.Backend.AI;
using VeltaZa.Backend.FileSearch.Semantic;

internal class gh_eval_baq
{
    public gh_eval_baq(gh_eval_bbo embeddingService, gh_eval_fd index, gh_eval_km tagExpander)
    {
        this.embeddingService = embeddingService;
        this.index = index;
        this.tagExpander = tagExpander;
    }

    public async ValueTask<gh_eval_bax> eval_a(IEnumerable<gh_eval_j5> queries, gh_eval_bar? options = null)
    {
        if (options == null)
        {
            options = gh_eval_bar.eval_e();
        }
        gh_eval_bar effectiveOptions = options;
        gh_eval_j5[] prepared = queries
            .Select(query => effectiveOptions.eval_a() ? RewritePathField(query) : query)
            .Where(new Func<gh_eval_j5, bool>(gh_eval_ba1.eval_a))
            .ToArray();
        // An empty batch after filtering yields null rather than an empty result.
        if (prepared == null || prepared.Length <= 0)
        {
            return null;
        }
        if (!prepared.Any(query => gh_eval_wc.a<gh_eval_jv>(query.SearchMode, gh_eval_jv.Semantic)))
        {
            return null;
        }

        // A set, so text shared by several queries or tags is embedded only once; the later
        // lookups match on exact text.
        HashSet<string> textsToEmbed = new HashSet<string>();
        ValueTuple<gh_eval_j5, List<gh_eval_h8>?>[] expanded = new ValueTuple<gh_eval_j5, List<gh_eval_h8>?>[prepared.Length];
        for (int i = 0; i < expanded.Length; i++)
        {
            gh_eval_j5 query = prepared[i];
            string text = query.Text;
            // Queries already of type gh_eval_i9 are reused as they are, so only other kinds need
            // their text embedded.
            if (!(query is gh_eval_i9))
            {
                textsToEmbed.Add(query.Text);
            }
            List<gh_eval_h8>? tags = null;
            // Tag expansion is skipped for MustNot queries and for text rejected by
            // gh_eval_id.eval_b.
            if (effectiveOptions.eval_d() && query.eval_j && query.Occur != gh_eval_j8.MustNot && gh_eval_id.eval_b(text))
            {
                gh_eval_iq? expansion = this.tagExpander.eval_cz(text, gh_eval_h6.eval_a, null);
                // Tags are kept only when expansion.d exceeds 1 and the text has at most 50 raw
                // tag hits; a text with 51 hits gets no tags.
                if (expansion != null && expansion.d > 1 && this.index.eval_mn("RecognitionTags_Raw", text) <= 50L)
                {
                    tags = new List<gh_eval_h8>();
                    foreach (gh_eval_h8 tag in expansion.c)
                    {
                        tags.Add(tag);
                        textsToEmbed.Add(tag.c);
                    }
                }
            }
            expanded[i] = new ValueTuple<gh_eval_j5, List<gh_eval_h8>?>(query, tags);
        }

        // No text to embed means every prepared query was already a gh_eval_i9, since any other
        // kind adds its text above, so the cast holds.
        if (textsToEmbed.Count == 0)
        {
            return new gh_eval_bax(this.ApplyTagCounts(prepared.Cast<gh_eval_i9>().ToArray()), null, null, false);
        }

        List<gh_eval_a7x> embeddings = await gh_eval_abm.eval_a(this.embeddingService.eval_b(textsToEmbed, true));
        gh_eval_i9[] results = new gh_eval_i9[expanded.Length];
        for (int i = 0; i < expanded.Length; i++)
        {
            gh_eval_j5 query = expanded[i].Item1;
            List<gh_eval_h8>? tags = expanded[i].Item2;
            // First throws if no embedding matches the text exactly.
            gh_eval_i9 vectorQuery = query as gh_eval_i9
                ?? new gh_eval_i9(query, embeddings.First(embedding => embedding.a == query.Text).eval_b, null);
            if (tags == null || tags.Count <= 0)
            {
                results[i] = vectorQuery;
            }
            else
            {
                gh_eval_i9[] tagQueries = tags
                    .Select(tag => new gh_eval_a65<gh_eval_h8, float[]>(tag, embeddings.First(embedding => embedding.a == tag.c).eval_b))
                    .Select(pair => new gh_eval_i9(new gh_eval_j5(pair.sub.c, ((gh_eval_j5)vectorQuery).FieldNames, ((gh_eval_j5)vectorQuery).SearchMode, gh_eval_j8.BinaryQuantized), pair.vectors, null))
                    .ToArray();
                results[i] = new gh_eval_i9((gh_eval_j5)vectorQuery, vectorQuery.eval_af(), tagQueries);
            }
        }
        return new gh_eval_bax(this.ApplyTagCounts(results), null, null, false);
    }

    private gh_eval_i9[] ApplyTagCounts(gh_eval_i9[] queries)
    {
        return gh_eval_bao.eval_b(queries, new Func<string, long>(this.CountRawTagHits));
    }

    /// <summary>
    /// For example, fields ["Path", "Name"] become ["Name"], because Distinct removes the duplicate
    /// after mapping.
    /// </summary>
    private static gh_eval_j5 RewritePathField(gh_eval_j5 query)
    {
        string[] array;
        if (query.FieldNames.Contains("Path"))
        {
            array = query.FieldNames
                .Select(MapPathToName)
                .Distinct(StringComparer.Ordinal)
                .ToArray<string>();
            return new gh_eval_j5(query.Text, array, query.SearchMode, query.Occur);
        }
        return query;
    }

    private static string MapPathToName(string fieldName)
    {
        if (fieldName != "Path")
        {
            return fieldName;
        }
        return "Name";
    }

    /// <summary>
    /// Uses the same raw-tag count that limits tag expansion.
    /// </summary>
    private long CountRawTagHits(string text)
    {
        return this.index.eval_mn("RecognitionTags_Raw", text);
    }

    private readonly gh_eval_bbo embeddingService;

    private readonly gh_eval_fd index;

    private readonly gh_eval_km tagExpander;
}
