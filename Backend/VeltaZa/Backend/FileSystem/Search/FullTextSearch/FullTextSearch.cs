/*
 * Builds highlighted text fragments for full-text search hits. SearchJson awaits SearchRaw, takes
 * the result's fragments and turns them into JSON tagged with uuid, giving null when there is no
 * result or no fragment. SearchRawFragments checks the formatting and query, leases the
 * repository's index, opens a reader and has HeuristicFileTextExtractor summarize one document
 * against the query.
 */
using System.Diagnostics.CodeAnalysis;
using Lucene.Net.Index;
using Lucene.Net.QueryParsers.Classic;
using Lucene.Net.Search;
using Lucene.Net.Search.Highlight;
using Lucene.Net.Util;
using Microsoft.Extensions.Logging;
using Priravio;
using VeltaZa.ContentExtract;
using VeltaZa.Backend.FileSystem.Contracts;
using VeltaZa.Backend.FileSystem.Contracts.AppService;

namespace VeltaZa.Backend.FileSystem.Search.FullTextSearch;

internal partial class FullTextSearcher(FileSystemRepository repository, ILogger<FullTextSearcher> lg)
{
    private readonly SimpleHTMLFormatter formatter = new SimpleHTMLFormatter("<em class='high-light'>", "</em>");

    [NonSerialized]
    private string? _SearchToken;

    /// <summary>
    /// Default fragment settings, used whenever a request carries no Formatting of its own:
    /// 50-character fragments, at most 20 of them.
    /// </summary>
    private Formatting formatting = new Formatting
    {
        FragCharSize = 50,
        MaxNumFragments = 20
    };

    public async Task<string?> SearchJson(SearchRequest request, string uuid = "")
    {
        var result = await SearchRaw(request);
        if (result == null)
        {
            return null;
        }

        var fragment = result.GetFragments();
        return (fragment != null && fragment.Length > 0) ? HeuristicFileTextExtractor.ToJson(fragment, uuid) : null;
    }

    public string[]? SearchRawFragments(SearchRequest request, int docId)
    {
        var formatting = request.Formatting ?? this.formatting;

        // A zero fragment size or count is rejected before the index is leased, so a bad request
        // never takes a lease.
        if (formatting.FragCharSize == 0)
        {
            throw new ArgumentOutOfRangeException("FragCharSize");
        }

        if (formatting.MaxNumFragments == 0)
        {
            throw new ArgumentOutOfRangeException("MaxNumFragments");
        }

        if (request.Query == null)
        {
            throw new ArgumentNullException("Query");
        }

        // The finally block disposes the lease on every exit, including the early null returns and
        // any exception from the summary.
        var lease = repository.AcquireIndex();
        try
        {
            DirectoryReader reader = lease.Value.OpenReader();
            if (docId > reader.MaxDoc)
            {
                return null;
            }

            string[] array = HeuristicFileTextExtractor.MakeSummaryByQuery(docId, reader, request.Query, request.SearchArgument, formatting);
            // Null and empty summaries both become null, so callers only test for null.
            if (array == null || array.Length <= 0)
            {
                return null;
            }

            return array;
        }
        finally
        {
            lease?.Dispose();
        }
    }
}
