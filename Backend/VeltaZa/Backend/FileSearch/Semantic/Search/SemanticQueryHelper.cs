using VeltaZa.Backend.AI.Semantic.Search;
using VeltaZa.Backend.FileSystem;
using VeltaZa.Backend.Indexing.Core;
using VeltaZa.Backend.Search.Contracts;

namespace VeltaZa.Backend.FileSearch.Semantic.Search;

/// <summary>
/// Runs a semantic query (stored spans through the query manager, given spans by cosine similarity here, with the same
/// rules) and gathers the spans found by file, the files read from the file table (a file not in it is named by its
/// spans' path).
/// </summary>
internal class SemanticQueryHelper(ISemanticQueryManager queryManager, IFileSystemRepository fileSystemRepository) : ISemanticQueryHelper
{
    public async Task<AggregatedSearchResult<VeltaZa.AI.Semantic.FileSystem>> QueryAsync(SemanticSearchQuery query)
    {
        var (spans, totalCount) = await queryManager.QueryAsync(query);
        return await AggregateAsync(spans, totalCount);
    }

    public Task<AggregatedSearchResult<VeltaZa.AI.Semantic.FileSystem>> QueryAsync(SemanticSearchQuery query, List<ElementEmbedding> embeddings)
    {
        var ids = query.Filter.ElementIds;
        var keywords = query.Condition.Keywords.Keywords;
        var found = embeddings
            .Where(e => e.Vector is not null)
            .Where(e => ids.Length == 0 || ids.Contains(e.KnowledgeId))
            .Where(e => query.Mode != QueryMode.Hybrid || keywords.Any(k => e.Text?.Contains(k, StringComparison.OrdinalIgnoreCase) == true))
            .Select(e => new ScoredElement(e, CosineSimilarity(query.Condition.Vector, e.Vector)))
            .Where(s => s.Score >= query.MinimumScore)
            .ToList();
        var files = found.GroupBy(s => s.Element.KnowledgeId).OrderByDescending(g => g.Max(s => s.Score)).ThenBy(g => g.Key, StringComparer.Ordinal).ToList();
        var page = files.Skip(query.Paging.SkipCount).Take(query.Paging.MaxResultCount)
            .SelectMany(g => g.OrderByDescending(s => s.Score)).ToList();
        return AggregateAsync(page, files.Count);
    }

    private async Task<AggregatedSearchResult<VeltaZa.AI.Semantic.FileSystem>> AggregateAsync(List<ScoredElement> spans, int totalCount)
    {
        var byFile = spans.GroupBy(s => s.Element.KnowledgeId).ToList();
        var fileSystems = (await fileSystemRepository.GetListAsync(byFile.Select(g => g.Key).ToArray())).ToDictionary(f => f.Id);
        var items = byFile
            .Select(g => new AggregatedSearchItem<VeltaZa.AI.Semantic.FileSystem>(
                fileSystems.GetValueOrDefault(g.Key) ?? new VeltaZa.AI.Semantic.FileSystem
                {
                    Id = g.Key,
                    Path = g.First().Element.Path,
                    Name = Path.GetFileName(g.First().Element.Path),
                    Extension = g.First().Element.FileSystemExtension,
                    SourceId = g.First().Element.SourceId
                },
                g.Max(s => s.Score),
                g.OrderBy(s => s.Element.Sequence).ToList()))
            .ToList();
        return new AggregatedSearchResult<VeltaZa.AI.Semantic.FileSystem>(totalCount, items);
    }

    internal static double CosineSimilarity(float[] a, float[] b)
    {
        double dot = 0, na = 0, nb = 0;
        for (var i = 0; i < Math.Min(a.Length, b.Length); i++)
        {
            dot += a[i] * b[i];
            na += a[i] * a[i];
            nb += b[i] * b[i];
        }

        return na == 0 || nb == 0 ? 0 : dot / Math.Sqrt(na * nb);
    }
}
