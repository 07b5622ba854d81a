using Microsoft.Extensions.DependencyInjection;
using Priravio.Modularity;
using VeltaZa.Backend.AI;
using VeltaZa.Backend.AI.Semantic;
using VeltaZa.Backend.AI.Semantic.Search;
using VeltaZa.Backend.FileSearch.Semantic.Embedding;
using VeltaZa.Backend.FileSearch.Semantic.Embedding.Pooled;
using VeltaZa.Backend.FileSearch.Semantic.Search;
using VeltaZa.Backend.FileSystem;
using VeltaZa.Backend.FileSystem.Contracts.Source;
using VeltaZa.Backend.FileSystem.Extract;
using VeltaZa.Backend.Indexing.Core;
using VeltaZa.Backend.Search.Highlight;
using VeltaZa.Backend.Search.Query;
using Priravio.Modular.Base;

namespace VeltaZa.AI.Semantic;

/// <summary>
/// Semantic text search (TextSpanAppService, <c>api/app/text-span/*</c>): the query over the text span embeddings stored
/// in the database (pgvector), the text encoder of the semantic model folder and what the forced query embeds files with;
/// the semantic model's trial run of the AI device test (035 PredicationTester); the text span map in the program's
/// NHibernate configuration (SemanticMappingContributor); the indexing side (SemanticIndexingProcessor, which the index setup
/// and the change processor hand the indexed files to): the file name and content splitters and the text span indexer.
/// </summary>
internal class SemanticTextSearchModule : PriravioModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        base.ConfigureServices(context);
        var services = context.Services;
        services.AddSingleton(_ => new SemanticModelFiles());
        services.AddSingleton<SemanticModelCache>();
        services.AddSingleton<IPredicationTester, PredicationTester>();
        services.AddSingleton<IEmbeddingStore<ISemanticElement>, TextSpanEmbeddingStore>();
        services.AddSingleton<ISemanticElementContributorFactory, TextSpanContributorFactory>();
        services.AddSingleton(provider => provider.GetServices<ISemanticElementContributorFactory>().ToArray());
        services.AddSingleton<ISemanticQueryManager, TextSpanQueryManager>();
        services.AddSingleton<ISemanticQueryHelper, SemanticQueryHelper>();
        services.AddSingleton<ISemanticSearchQueryFactory, SemanticSearchQueryFactory>();
        services.AddSingleton<IKeywordGroupFactory, KeywordGroupFactory>();
        services.AddSingleton<ITextHighlighter, TextHighlighter>();
        services.AddSingleton<IFileSystemRepository, FileSystemRepository>();
        services.AddSingleton<ISourceStore, SourceStore>();
        services.AddSingleton<IContentExtractHelper, ContentExtractHelper>();
        services.AddSingleton<IDataAccessConfigurationContributor, SemanticMappingContributor>();
        services.AddSingleton(typeof(TextSpanEmbeddingStore<>));
        services.AddSingleton(typeof(ITextSpanIndexer<>), typeof(TextSpanEmbeddingIndexer<>));
        services.AddSingleton<ISemanticSplitterFactory, FileNameSemanticSplitter>();
        services.AddSingleton<ISemanticSplitterFactory, FileContentSemanticSplitter>();
        services.AddSingleton(provider => provider.GetServices<ISemanticSplitterFactory>().ToArray());
    }
}
