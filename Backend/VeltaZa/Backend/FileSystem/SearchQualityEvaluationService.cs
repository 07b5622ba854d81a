using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Lucene.Net.QueryParsers.Classic;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Priravio.ErrorHandling;
using VeltaZa.Backend.asset.lucene_n;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// Compares the search methods on a labelled data set: each query is run with each method through the program's local
/// index search (<see cref="LocalSearchService"/>), restricted to the method's fields, and its first K hits are matched
/// against the expected files (by full path, or by file name when the expected entry has no folder).
/// </summary>
internal class SearchQualityEvaluationService : ISearchQualityEvaluationService
{
    private static readonly SearchQualityMethodDescriptor[] Methods =
    {
        new() { Id = "all", Name = "文件名+路径+内容", Fields = Array.Empty<string>() },
        new() { Id = "name", Name = "文件名", Fields = new[] { "Name" } },
        new() { Id = "path", Name = "路径", Fields = new[] { "Path" } },
        new() { Id = "content", Name = "内容", Fields = new[] { "Content" } },
        new() { Id = "name+content", Name = "文件名+内容", Fields = new[] { "Name", "Content" } },
    };

    private readonly IServiceProvider _serviceProvider;
    private readonly ILogger<SearchQualityEvaluationService> _logger;

    public SearchQualityEvaluationService(IServiceProvider serviceProvider, ILogger<SearchQualityEvaluationService> logger)
    {
        _serviceProvider = serviceProvider;
        _logger = logger;
    }

    public IReadOnlyList<SearchQualityMethodDescriptor> GetMethods() => Methods;

    public async Task<SearchQualityEvaluationResult> EvaluateFromCsvAsync(EvaluateSearchQualityInput input, Stream csv, CancellationToken cancellationToken = default)
    {
        var topK = input?.TopK > 0 ? input.TopK : 10;
        var methods = input?.Methods is { Count: > 0 } ids
            ? ids.Select(id => Methods.FirstOrDefault(x => x.Id == id) ?? throw new UserFriendlyException(string.Format("未知的搜索方法 '{0}'", id))).ToArray()
            : Methods;
        var cases = await SearchQualityCsvReader.ReadAsync(csv);
        // the local index search, taken when an evaluation runs: it needs the file index (its writer host)
        var search = _serviceProvider.GetRequiredService<LocalSearchService>();

        var result = new SearchQualityEvaluationResult { QueryCount = cases.Count, TopK = topK };
        foreach (var method in methods)
        {
            var methodResult = new SearchQualityMethodResult { MethodId = method.Id, Name = method.Name };
            var watch = new Stopwatch();
            foreach (var item in cases)
            {
                cancellationToken.ThrowIfCancellationRequested();
                watch.Start();
                var domain = search.SearchDomain(BuildQuery(method, item.Query), new SearchRequestContext(topK), null);
                watch.Stop();
                methodResult.Queries.Add(Score(item, domain.Hits.Select(x => x.Path).Where(x => x != null).Take(topK).ToList()));
            }

            var count = methodResult.Queries.Count;
            methodResult.HitRate = methodResult.Queries.Count(x => x.FirstRelevantRank > 0) / (double)count;
            methodResult.Recall = methodResult.Queries.Average(x => x.Expected.Count == 0 ? 0 : x.RelevantCount / (double)x.Expected.Count);
            methodResult.Precision = methodResult.Queries.Average(x => x.RelevantCount / (double)topK);
            methodResult.MeanReciprocalRank = methodResult.Queries.Average(x => x.FirstRelevantRank == 0 ? 0 : 1.0 / x.FirstRelevantRank);
            methodResult.AverageMilliseconds = watch.Elapsed.TotalMilliseconds / count;
            _logger.LogInformation("Search quality of {Method} over {Count} queries (top {TopK}): hit rate {HitRate:F3}, recall {Recall:F3}, MRR {Mrr:F3}",
                method.Id, count, topK, methodResult.HitRate, methodResult.Recall, methodResult.MeanReciprocalRank);
            result.Methods.Add(methodResult);
        }

        return result;
    }

    /// <summary>The query text of a method: the query as the program's search takes it, or limited to the method's fields.</summary>
    internal static string BuildQuery(SearchQualityMethodDescriptor method, string query)
    {
        if (method.Fields.Count == 0)
        {
            return query;
        }

        var escaped = QueryParserBase.Escape(query);
        return string.Join(" OR ", method.Fields.Select(field => field + ":(" + escaped + ")"));
    }

    internal static SearchQualityQueryResult Score(SearchQualityCase item, List<string> hits)
    {
        var result = new SearchQualityQueryResult { Query = item.Query, Expected = item.Expected, Hits = hits };
        var found = new HashSet<string>();
        for (var i = 0; i < hits.Count; i++)
        {
            var expected = item.Expected.FirstOrDefault(x => Matches(x, hits[i]));
            if (expected == null || !found.Add(expected))
            {
                continue;
            }

            if (result.FirstRelevantRank == 0)
            {
                result.FirstRelevantRank = i + 1;
            }
        }

        result.RelevantCount = found.Count;
        return result;
    }

    private static bool Matches(string expected, string hit)
    {
        var comparison = OperatingSystem.IsWindows() ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
        if (expected.IndexOfAny(new[] { '/', '\\' }) < 0)
        {
            return string.Equals(Path.GetFileName(hit), expected, comparison);
        }

        return string.Equals(Path.GetFullPath(hit), Path.GetFullPath(expected), comparison);
    }
}
