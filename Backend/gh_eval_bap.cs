/*
 * Ranks stored chunks against a request and returns the documents they belong to, each paired with
 * its result. The first eval_a queries chunks through the NHibernate session. When
 * gh_eval_ba1.eval_a(mode) is true, it narrows those chunks to the knowledge ids returned by the
 * knowledge source and scores them. The second eval_a scores a chunk collection the caller
 * supplies. Both paths build a window from the request's main part and filter, then hand scores to
 * the shared eval_a, which loads documents by id and joins them back to the results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using NHibernate;
using NHibernate.Linq;

internal class gh_eval_bap : IDisposable
{
    private readonly ILogger logger;
    private readonly gh_eval_bbo options;
    private readonly gh_eval_a8w knowledge;
    private readonly ISession session;
    private gh_eval_aww documents;
    private gh_eval_bbc settings;

    public gh_eval_bap(ILogger<gh_eval_bap> logger, gh_eval_a8w knowledge, gh_eval_bbt sessionSource, gh_eval_bbo options, gh_eval_aww documents, gh_eval_bbc settings)
    {
        this.logger = logger;
        this.knowledge = knowledge;
        this.options = options;
        this.documents = documents;
        this.settings = settings;
        // The session is opened once here and reused by every query this instance runs.
        session = sessionSource.eval_c();
    }

    public async Task<gh_eval_a9e<gh_eval_awk>> eval_a(gh_eval_bas request)
    {
        // The counter is passed to knowledge.eval_n8, and its value is returned with the results.
        // The overload that takes a collection has no counter and returns null instead.
        var counter = new gh_eval_mx<int>();
        var chunks = session.Query<gh_eval_a97>();
        // A request with no Mode falls back to a new gh_eval_a91.
        var mode = request.Mode ?? new gh_eval_a91();
        gh_eval_bay searchMode = new(mode);
        logger.LogInformation("Query: {Text}, Keywords: {Keywords}", request.Main.eval_e(), request.Keywords);
        var results = (await RankAsync(searchMode, request.Main, chunks, request.Filter, counter)).ToList();
        return new gh_eval_a9e<gh_eval_awk>(request, results, counter.eval_a());
    }

    public async Task<gh_eval_a9e<gh_eval_awk>> eval_a(gh_eval_bas request, ICollection<gh_eval_a97> chunks)
    {
        var mode = request.Mode ?? new gh_eval_a91();
        gh_eval_bay searchMode = new(mode);
        logger.LogInformation("Query: {Text}, Keywords: {Keywords}", request.Main, request.Keywords);
        var results = (await RankAsync(searchMode, request.Main, chunks, request.Filter)).ToList();
        return new gh_eval_a9e<gh_eval_awk>(request, results, null);
    }

    private async Task<IEnumerable<gh_eval_a9c<gh_eval_awk>>> RankAsync(gh_eval_bay mode, gh_eval_bax main, IQueryable<gh_eval_a97> chunks, gh_eval_baw filter, gh_eval_mx<int> counter)
    {
        // When this check fails, the knowledge lookup and scoring are skipped, and the shared
        // eval_a receives a null scored array.
        if (!gh_eval_ba1.eval_a(mode))
        {
            return await eval_a(mode, main, chunks, null);
        }
        var window = CreateWindow(filter, main);
        var candidates = await knowledge.eval_n8(window, counter);
        var knowledgeIds = gh_eval_ba1.eval_a(candidates).Select(x => x.a);
        // Keeps only chunks whose KnowledgeId is among the candidates and whose Sequence exceeds
        // 100, so a chunk at Sequence 100 is excluded. Rows are ordered by KnowledgeId, then
        // Sequence. The query executes at ToArray.
        gh_eval_a97[] matched = chunks
            .Where(x => knowledgeIds.Contains(x.KnowledgeId))
            .Where(x => x.Sequence > 100)
            .OrderBy(x => x.KnowledgeId)
            .ThenBy(x => x.Sequence)
            .ToArray();
        gh_eval_bal<gh_eval_a97>[] scored = ScoreChunks(window, matched).ToArray();
        return await eval_a(mode, main, chunks, scored);
    }

    private async Task<IEnumerable<gh_eval_a9c<gh_eval_awk>>> RankAsync(gh_eval_bay mode, gh_eval_bax main, ICollection<gh_eval_a97> chunks, gh_eval_baw filter)
    {
        var window = CreateWindow(filter, main);
        gh_eval_bal<gh_eval_a97>[] scored = ScoreChunks(window, chunks).ToArray();
        return await eval_a(mode, main, chunks.AsQueryable(), scored);
    }

    public async Task<IEnumerable<gh_eval_a9c<gh_eval_awk>>> eval_a(gh_eval_bay mode, gh_eval_bax main, IQueryable<gh_eval_a97> chunks, gh_eval_bal<gh_eval_a97>[] scored)
    {
        gh_eval_ba2[] embeddings = gh_eval_ba1.eval_a(scored);
        var hits = gh_eval_ba1.eval_a(mode, embeddings);
        List<gh_eval_a9r> results = await gh_eval_abm.eval_a<gh_eval_a9r>(gh_eval_ba1.eval_a(mode, hits, chunks));
        IList<gh_eval_awk> found = null;
        if (results != null && results.Count > 0)
        {
            found = await documents.eval_rq(results.Select(x => x.eval_b));
        }
        // found stays null when there are no results, so an empty list stands in for the join.
        IList<gh_eval_awk> matches = found ?? new List<gh_eval_awk>();
        // This is an inner join of eval_b against Id. A result whose document was not loaded is
        // dropped.
        return results.Join(matches, x => x.eval_b, y => y.Id, (x, y) => new gh_eval_a9c<gh_eval_awk>(y, x));
    }

    private static gh_eval_ban CreateWindow(gh_eval_baw filter, gh_eval_bax main) => new(main, filter);

    /// <summary>
    /// The method is lazy (yield), so chunks are scored only when callers enumerate it, here
    /// through ToArray.
    /// </summary>
    private IEnumerable<gh_eval_bal<gh_eval_a97>> ScoreChunks(gh_eval_ban window, ICollection<gh_eval_a97> chunks)
    {
        // The window's vectors are read once, before the loop.
        float[][] vectors = window.eval_b().eval_c();
        foreach (gh_eval_a97 chunk in chunks)
        {
            float[] vector = chunk.Vector;
            // A chunk with no vector, or a window with no vectors, scores 0 instead of going to
            // the similarity helper.
            if (vectors == null || vectors.Length <= 0 || vector == null || vector.Length <= 0)
            {
                yield return new gh_eval_bal<gh_eval_a97>(chunk, 0d);
            }
            else
            {
                float score = gh_eval_ba1.eval_a(vectors, vector);
                yield return new gh_eval_bal<gh_eval_a97>(chunk, score);
            }
        }
    }

    public void Dispose()
    {
    }
}
