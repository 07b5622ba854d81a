/*
 * Runs semantic searches over file-system entries and returns them as DTOs, with optional
 * highlighting. The request's query text becomes a keyword group and then a search condition,
 * which is combined with a filter on the requested knowledge ids. The forced path also looks for
 * requested ids that the stored results lack. It extracts, embeds and searches their content on
 * the fly with the same query, then merges those hits with the stored ones. Both public entry
 * points return null when no condition can be built.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Annotations;
using VeltaZa.Backend.AI.Semantic.Search;
using VeltaZa.Backend.AI.Semantic.Utils;
using VeltaZa.Backend.FileSearch.Semantic.Embedding;
using VeltaZa.Backend.FileSearch.Semantic.Embedding.Pooled;
using VeltaZa.Backend.FileSearch.Semantic.Search;
using VeltaZa.Backend.FileSystem;
using VeltaZa.Backend.FileSystem.Contracts.Source;
using VeltaZa.Backend.FileSystem.Extract;
using VeltaZa.Backend.Indexing.Core;
using VeltaZa.Backend.Search.Contracts;
using VeltaZa.Backend.Search.Highlight;
using VeltaZa.Backend.Search.Query;
using VeltaZa.ContentExtract;

namespace VeltaZa.AI.Semantic.TextSpan;

internal class TextSpanAppService(
    IServiceProvider serviceProvider,
    ISemanticQueryManager semanticQueryManager,
    ISemanticQueryHelper semanticQueryHelper,
    IFileSystemRepository fileSystemRepository,
    ISourceStore sourceStore,
    ITextEmbeddingGenerator textEmbeddingGenerator,
    IEmbeddingStore<ISemanticElement> embeddingStore,
    ISemanticElementContributorFactory[] contributorFactories,
    IContentExtractHelper contentResolveHelper,
    ISemanticSearchQueryFactory queryFactory,
    IKeywordGroupFactory keywordGroupFactory,
    ITextHighlighter textHighlighter)
    : VeltaZaAppService(serviceProvider)
{
    public async Task<AggregatedSearchResultDto<FileSystem>> QueryAsync(QueryRequest request)
    {
        var query = ObjectMapper.Map<QueryRequest, VeltaZaSemanticQuery>(request);

        // If the factory yields no condition, no search runs and the caller gets null rather than
        // an empty result.
        var c = await queryFactory.BuildAsync(await keywordGroupFactory.Build(query.QueryText));

        if(c is null)
        {
            return null;
        }

        // The filter from Filter limits matches to the request's knowledge ids, and the request's
        // query mode is passed through unchanged.
        var semanticQuery = new SemanticSearchQuery(c, Filter(query), null, request.QueryMode);

        var aggregatedResult = await semanticQueryHelper.QueryAsync(semanticQuery);

        var dto = Map(aggregatedResult);

        await HighlightAsync(request, dto);
        return dto;
    }

    /// <summary>
    /// The DTO is changed in place, so skipping this step leaves every span's highlighted text as
    /// mapped.
    /// </summary>
    private async ValueTask HighlightAsync(QueryRequest request, AggregatedSearchResultDto<FileSystem> dto)
    {
        if(request.Highlight)
        {
            await HighlightAsync(dto, request.QueryText);
        }
    }

    public async Task<AggregatedSearchResultDto<FileSystem>> ForceQueryAsync(QueryRequest request)
    {
        var forceResult = await DoForceQueryAsync(request);

        if(forceResult is null)
        {
            return null;
        }

        var dto = Map(forceResult);

        await HighlightAsync(request, dto);

        return dto;
    }

    private AggregatedSearchResultDto<FileSystem> Map(AggregatedSearchResult<FileSystem> aggregatedResult)
    {
        return aggregatedResult.ToDto();
    }
    
    /// <summary>
    /// One highlighter scope is opened for the keyword group and disposed when the method ends.
    /// Every span of every block in every item is then run through it. Only a non-null, non-empty
    /// result replaces HighlightedText, so spans without matches keep their earlier value.
    /// </summary>
    private async ValueTask<AggregatedSearchResultDto<FileSystem>> HighlightAsync(AggregatedSearchResultDto<FileSystem> dto, IKeywordGroup keywordGroup)
    {
        using var scope = await textHighlighter.HighlightAsync(keywordGroup);

        foreach(var fileSystem in dto.Items)
        {
            foreach(var block in fileSystem.BlockGroup.Blocks)
            {
                for(var i = 0; i < block.Spans.Length; i++)
                {
                    var span = block.Spans[i];
                    var spanText = span.Text;
                    var s2 = await scope.HighlightAsync(spanText);

                    if(s2 is not null && s2.Length > 0)
                    {
                        span.HighlightedText = s2;
                    }
                }
            }
        }

        return dto;
    }

    [ItemCanBeNull]
    private async Task<AggregatedSearchResult<FileSystem>> DoForceQueryAsync(QueryRequest request)
    {
        var query = ObjectMapper.Map<QueryRequest, VeltaZaSemanticQuery>(request);

        var c = await queryFactory.BuildAsync(await keywordGroupFactory.Build(query.QueryText));

        if(c is null)
        {
            return null;
        }

        var semanticQuery = new SemanticSearchQuery(c, 
            Filter(query), 
            null, 
            request.QueryMode);

        var dbResult = await semanticQueryHelper.QueryAsync(semanticQuery);

        // Keeps the requested ids that no stored result has as its entity id. For example, with
        // requested ids A, B and C and stored results containing only A, the list is B and C.
        var knowledgeIds = query.KnowledgeIds.Where(id => dbResult.Items.All(x => x.Entity.Id != id)).ToArray();

        // The pattern also rejects null, so when every requested id was already found, the stored
        // result is returned without generating embeddings.
        if(knowledgeIds is not { Length: > 0 })
        {
            return dbResult;
        }
            
        var tempFileSystems = await fileSystemRepository.GetListAsync(knowledgeIds);

        // Ten per id is only a starting capacity, and the list grows past it as needed.
        var allEmbeddingEntities = new System.Collections.Generic.List<ElementEmbedding>(knowledgeIds.Length * 10);
            
        foreach(var fileSystem in tempFileSystems)
        {
            // Entries without a source, without contributors or with blank extracted text are
            // skipped, so they add no temporary embeddings.
            var source = sourceStore.GetOrDefault(fileSystem.Path);

            if(source is null)
            {
                continue;
            }

            var contributors = SemanticElementContributorFactory.CreateContributors(contributorFactories, source);

            if(contributors.Length == 0)
            {
                continue;
            }

            // A handler is built per entry because its contributors depend on that entry's source.
            var embeddingHandler = new EmbeddingGeneratorHandler(textEmbeddingGenerator, embeddingStore, contributors);

            var contentResolveResult = await contentResolveHelper.ResolveContentTextAsync(fileSystem);

            if(string.IsNullOrWhiteSpace(contentResolveResult.ContentText))
            {
                continue;
            }

            var embeddingEntities = await embeddingHandler.GenerateEmbeddingEntityAsync(contentResolveResult.ContentText, fileSystem, source).ToListAsync();

            allEmbeddingEntities.AddRange(embeddingEntities);
        }

        // The same condition and filter are evaluated against the freshly generated embeddings
        // instead of the store.
        var tempResult = await semanticQueryHelper.QueryAsync(semanticQuery, allEmbeddingEntities);
            
        if(tempResult.Items is not { Count: > 0 })
        {
            return dbResult;
        }

        if(dbResult.Items is { Count: > 0 })
        {
            // Stored items come first and temporary ones are appended, while TotalCount stays the
            // stored result's count.
            return new AggregatedSearchResult<FileSystem>(dbResult.TotalCount, dbResult.Items.Concat(tempResult.Items).ToList());
        }

        // Reached only when the stored result was empty, so the temporary result is returned
        // unchanged.
        return tempResult;

    }

    /// <summary>
    /// 创建查询条件
    /// </summary>
    /// <param name="query">请求参数</param>
    public static SemanticQueryFilter Filter(VeltaZaSemanticQuery query)
    {
        // Only element ids are set, so the filter constrains results to the query's knowledge ids
        // and nothing else.
        var filter = new SemanticQueryFilter();
        filter.WithElementIds(query.KnowledgeIds);
        return filter;
    }
}
