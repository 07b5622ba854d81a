using System;
using JetBrains.Annotations;

namespace VeltaZa.Backend.AI.Semantic.Search;

using VeltaZa.Backend.FileSystem.Contracts.Source;
using VeltaZa.Backend.Indexing.Core;
using VeltaZa.Backend.Search.Highlight;
using VeltaZa.Backend.Search.Query;

/// <summary>
/// AI语义查询服务
/// </summary>
internal class SemanticQueryManager(
    IServiceProvider serviceProvider,
    ISemanticFactory semanticFactory,
    IEmbeddingGenerator textEmbeddingGenerator,
    ISemanticSearchHelper semanticQueryHelper,
    IFileSystemRepository fileSystemRepository) : VeltaZaAppService(serviceProvider)
{
}
