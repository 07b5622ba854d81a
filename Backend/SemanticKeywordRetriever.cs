/*
 * Answers semantic retrieval requests by embedding keyword clauses as a dense vector, searching
 * stored content chunks with it, and folding the chunk matches into one hit per file. CanHandle
 * decides which requests reach SearchAsync, which wraps the request's single keyword and hands it
 * to SearchKeywordsAsync. The static helpers map field names, directory filters and clause
 * occurrence onto the vector store's types. Calls share no state beyond the two injected services.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

internal class SemanticKeywordRetriever : IKeywordRetriever, ITransientDependency
{
	private readonly IQueryEmbedder queryEmbedder;

	private readonly IChunkVectorStore chunkVectorStore;

	public SemanticKeywordRetriever(IQueryEmbedder queryEmbedder, IChunkVectorStore chunkVectorStore)
	{
		this.queryEmbedder = queryEmbedder;
		this.chunkVectorStore = chunkVectorStore;
	}

	/// <summary>
	/// Accepts only a Semantic-kind request whose keyword carries the Semantic search-mode flag and
	/// names at least one field, where every field is Name, Path or Content.
	/// </summary>
	public bool CanHandle(RetrievalRequest request)
	{
		if (request == null || request.Kind != RetrievalKind.Semantic)
		{
			return false;
		}
		KeywordQuery keyword = request.Keyword;
		if (keyword == null || !IsSemanticMode(keyword))
		{
			return false;
		}
		return HasOnlySupportedFields(keyword);
	}

	public async Task<RetrievalResult> SearchAsync(RetrievalRequest request, RetrievalOptions options)
	{
		// With one keyword, hasMultiple is false, so the keyword's own Occur is used unchanged.
		return await SearchKeywordsAsync(new KeywordQuery[] { request.Keyword }, KeywordCombination.Any, options);
	}

	internal async Task<RetrievalResult> SearchKeywordsAsync(KeywordQuery[] keywords, KeywordCombination combination, RetrievalOptions options)
	{
		bool hasMultiple = keywords.Length > 1;
		QueryClause[] clauses = keywords
			.Select(keyword => new QueryClause(keyword.Text, keyword.FieldNames, keyword.SearchMode, ResolveOccur(keyword, combination, hasMultiple)))
			.ToArray();
		EmbeddingOptions embeddingOptions = new EmbeddingOptions();
		// Only the dense embedding is requested.
		embeddingOptions.IncludeSparse = false;
		embeddingOptions.IncludeDense = true;
		QueryEmbedding embedding = await queryEmbedder.EmbedAsync(clauses, embeddingOptions);
		// A null embedding yields an empty case-insensitive dictionary, so callers still get a
		// non-null Hits.
		if (embedding == null)
		{
			return CreateEmptyResult();
		}
		VectorSearchParameters parameters = new VectorSearchParameters(options.Request.SourceIds, new ResultWindow(0, options.MaxLeafTakeCount, 1000), 0.2f, ResolveFields(keywords));
		parameters.DirectoryScope = BuildDirectoryScope(options.Request.DirectoryFilters);
		string[] allowExtensions = options.Request.AllowExtensions;
		parameters.ExtensionFilter = allowExtensions != null && allowExtensions.Length > 0 ? new ExtensionFilter(allowExtensions) : null;
		ScoredItem<ContentChunk>[] matches = await chunkVectorStore.SearchAsync(new VectorSearchQuery(embedding, parameters), null);
		// Chunks are grouped case-insensitively by KnowledgeId, so each file yields one hit. The
		// best MaxLeafTakeCount files are kept. Keys cannot collide because FileId is the group
		// key under the same comparer.
		Dictionary<string, RetrievalHit> hits = matches
			.GroupBy(match => match.Item.KnowledgeId, StringComparer.OrdinalIgnoreCase)
			.Select(BuildHit)
			.OrderByDescending(hit => hit.Score)
			.Take(options.MaxLeafTakeCount)
			.ToDictionary(hit => hit.FileId, hit => hit, StringComparer.OrdinalIgnoreCase);
		return new RetrievalResult
		{
			Hits = hits
		};
	}

	internal static bool IsSemanticMode(KeywordQuery keyword)
	{
		return EnumFlags.HasFlag(keyword.SearchMode, SearchMode.Semantic);
	}

	internal static bool HasOnlySupportedFields(KeywordQuery keyword)
	{
		string[] fieldNames = keyword.FieldNames;
		if (fieldNames == null || fieldNames.Length <= 0)
		{
			return false;
		}
		return keyword.FieldNames.All(IsSupportedField);
	}

	/// <summary>
	/// Name and Path both map to the Name vector, and fields outside the three known names add
	/// nothing. For example, ["Path","Content"] gives Name|Content, while ["Title"] falls back to
	/// All.
	/// </summary>
	internal static VectorFields ResolveFields(KeywordQuery[] keywords)
	{
		VectorFields fields = VectorFields.None;
		foreach (string fieldName in keywords.SelectMany(keyword => keyword.FieldNames))
		{
			if (fieldName == "Name" || fieldName == "Path")
			{
				fields |= VectorFields.Name;
			}
			if (fieldName == "Content")
			{
				fields |= VectorFields.Content;
			}
		}
		if (fields == 0)
		{
			return VectorFields.All;
		}
		return fields;
	}

	/// <summary>
	/// The hit score is the best chunk score. The excerpt joins, with CRLF, up to three of the
	/// highest-scoring chunks whose Sequence is at least 1000. For example, scores 0.9 at Sequence
	/// 5, 0.8 at 1200 and 0.6 at 1001 give a score of 0.9 and an excerpt built from the last two
	/// chunks. A blank excerpt becomes null.
	/// </summary>
	private static RetrievalHit BuildHit(IGrouping<string, ScoredItem<ContentChunk>> group)
	{
		ScoredItem<ContentChunk>[] ordered = group.OrderByDescending(match => match.Score).ToArray();
		string excerpt = string.Join("\r\n", ordered
			.Where(match => match.Item.Sequence >= 1000)
			.Take(3)
			.Select(match => match.Item.Text));
		return new RetrievalHit
		{
			FileId = group.Key,
			Score = (float)(double)ordered.Max(match => match.Score),
			From = "Semantic",
			ContentExcerpt = string.IsNullOrWhiteSpace(excerpt) ? null : excerpt
		};
	}

	private static bool IsSupportedField(string fieldName)
	{
		return fieldName == "Name" || fieldName == "Path" || fieldName == "Content";
	}

	/// <summary>
	/// With no filters, DirectoryScope stays null and no directory restriction is passed.
	/// </summary>
	private static DirectoryScopeSet BuildDirectoryScope(DirectoryFilter[] filters)
	{
		if (filters == null || filters.Length <= 0)
		{
			return null;
		}
		return new DirectoryScopeSet(filters.Select(ToDirectoryScope).ToArray());
	}

	private static DirectoryScope ToDirectoryScope(DirectoryFilter filter)
	{
		// Any behavior other than Include becomes Exclude.
		DirectoryScopeMode mode = filter.Behavior == DirectoryFilterBehavior.Include ? DirectoryScopeMode.Include : DirectoryScopeMode.Exclude;
		return new DirectoryScope(filter.SourceId, filter.Directory, mode);
	}

	/// <summary>
	/// An explicit Occur always wins. Only when several keywords are combined does None become Must
	/// for All and Should otherwise.
	/// </summary>
	private static ClauseOccur ResolveOccur(KeywordQuery keyword, KeywordCombination combination, bool hasMultiple)
	{
		ClauseOccur occur = keyword.Occur;
		if (!hasMultiple || occur != ClauseOccur.None)
		{
			return occur;
		}
		if (combination == KeywordCombination.All)
		{
			return ClauseOccur.Must;
		}
		return ClauseOccur.Should;
	}

	private static RetrievalResult CreateEmptyResult()
	{
		return new RetrievalResult
		{
			Hits = new Dictionary<string, RetrievalHit>(StringComparer.OrdinalIgnoreCase)
		};
	}
}
