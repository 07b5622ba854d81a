/*
 * Runs semantic search over indexed files by turning a text query's phrase into an embedding and
 * sending a score-filtered request to a search executor. A private helper queries the semantic
 * index directly, loads the matched files by id, and turns each into a scored hit that carries its
 * matched text chunks. The index's reported total, when present, sets the page total.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using Refit;
using Castle.Core.Logging;
using Castle.Windsor;
using Npgsql;
using Pgvector;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Linq;
using NHibernate.Transform;
using FluentNHibernate.Data;
using Priravio;
using Priravio.Collections;
using Priravio.Collections.Pagination;
using Priravio.Core.Json;
using Priravio.Data;
using Priravio.Data.Ado;
using Priravio.Data.NHibernate;
using Priravio.Data.PostgreSql;
using Priravio.Ddd;
using Priravio.Ddd.AppService;
using Priravio.Infrastructure;
using Priravio.Module;
using Priravio.Module.ObjectMapper;
using Priravio.PackageInstaller;
using Priravio.Redux;
using Priravio.Redux.ClientDataCaching;
using Priravio.Redux.DynamicExpression;
using Priravio.Redux.Validation;
using Priravio.ServiceConvention;
using Priravio.Services.Operation;
using VeltaZa;
using VeltaZa.AI.Ghost.Indexing;
using VeltaZa.AI.Ghost.Indexing.Intrinsic;
using VeltaZa.Backend.AI;
using VeltaZa.Backend.AI.Onnx;
using VeltaZa.Backend.AI.Semantic;
using VeltaZa.Backend.FileSearch.Semantic;
using VeltaZa.Backend.FileSystem;
using VeltaZa.Backend.FileSystem.Search.Semantic;
using VeltaZa.Backend.Indexing;
using VeltaZa.Backend.Search.Contracts;
using VeltaZa.ContentExtract;

#pragma warning disable 1591

namespace VeltaZa.AI.Ghost.Indexing.Providers.FileSystem.Semantic
{
    /// <summary>
    /// Search provider that reports itself under a single constant name and gets all its
    /// collaborators through the constructor.
    /// </summary>
    internal class SemanticFileSystemIndexerProvider : ISearchProvider
    {
        /// <summary>
        /// Used as the provider name in GetName, the pagination key and each hit's source, so these
        /// three always agree.
        /// </summary>
        private const string ProviderName = "Semantic";

        private ISemanticIndex semanticIndex;
        private IFileRepository fileRepository;
        private IEmbeddingGenerator embeddingGenerator;
        private IFileSystemAccessor fileSystem;
        private IIndexingSettings indexingSettings;
        private ISemanticSearchExecutor searchExecutor;

        public SemanticFileSystemIndexerProvider(
            ISemanticIndex semanticIndex,
            IFileRepository fileRepository,
            IEmbeddingGenerator embeddingGenerator,
            IFileSystemAccessor fileSystem,
            IIndexingSettings indexingSettings,
            ISemanticSearchExecutor searchExecutor)
        {
            this.semanticIndex = semanticIndex;
            this.fileRepository = fileRepository;
            this.embeddingGenerator = embeddingGenerator;
            this.fileSystem = fileSystem;
            this.indexingSettings = indexingSettings;
            this.searchExecutor = searchExecutor;
        }

        public string GetName()
        {
            return ProviderName;
        }

        public async Task<PaginatedResult<SearchHit>> SearchAsync(
            SearchQuery query,
            float threshold = -1f)
        {
            // An empty query yields null rather than an empty page, so callers must handle null.
            if (SearchQueryExtensions.IsEmpty(query))
            {
                return null;
            }

            SearchPagination pagination = SearchPagination.Create(query, ProviderName);
            // The criteria is cast to ITextCriteria, so a query with any other criteria type
            // throws InvalidCastException here.
            Embedding embedding = await embeddingGenerator.GenerateAsync(
                ((ITextCriteria) query.GetCriteria()).GetPhrase().ToText());
            // A failed embedding also yields null rather than an empty page.
            if (embedding == null)
            {
                return null;
            }

            // A threshold that SimilarityThreshold.IsUnset treats as unset falls back to a minimum
            // score of 0.2; any other value, such as 0.5, is used as given.
            float minScore = SimilarityThreshold.IsUnset(threshold) ? 0.2f : threshold;
            SemanticSearchRequest request = new SemanticSearchRequest(
                embedding,
                SemanticSearchFilter.Create(query, pagination, minScore),
                null,
                null);
            return await searchExecutor.ExecuteAsync(request, pagination);
        }

        private async Task<PaginatedResult<SearchHit>> SearchByEmbeddingAsync(
            SemanticSearchRequest request,
            SearchPagination pagination)
        {
            // Filled by the index search when it knows the full match count; it may stay without a
            // value, which the fallback below covers.
            ValueHolder<int> totalCount = new ValueHolder<int>();
            DocumentMatch[] matches = await semanticIndex.SearchAsync(request, totalCount);
            // Unlike SearchAsync, no matches gives an empty page for this pagination, not null.
            if (matches == null || !matches.Any())
            {
                return new PaginatedResult<SearchHit>(pagination);
            }

            // The repository's result order need not follow the match order, which is why each
            // file looks up its own match below.
            IList<IndexedFile> files = await ((IRepository<IndexedFile>) fileRepository)
                .GetByIdsAsync(matches.Select(match => match.FileId));
            // Without a total from the index, the count of loaded files is used; for example, 3
            // matches with only 2 files found gives a total of 2.
            int total = totalCount.GetValue() ?? files.Count;

            return new PaginatedResult<SearchHit>(
                pagination,
                total,
                files.Select<IndexedFile, SearchHit>(file =>
                {
                    // Linear scan for each file; First throws if a loaded file's id is not among
                    // the matches.
                    DocumentMatch match = matches.First(candidate => candidate.FileId == ((IFileEntry) file).Id);
                    ScoredItem<TextChunk>[] chunks = match.Chunks;
                    // A hit's score is its best chunk's score; chunk scores 0.31 and 0.47 give
                    // 0.47. An empty Chunks array makes Max throw.
                    double bestScore = chunks.Max(chunk => chunk.Score);
                    // Chunk texts are joined with CRLF in the order the match lists them.
                    string text = string.Join("\r\n", chunks.Select(chunk => chunk.Item.Text));
                    string name = file.Name;
                    string path = ((IFileEntry) file).Path;
                    FileContent content = new FileContent(name, file.Directory, path, text, ContentKind.Semantic, null, null);
                    float hitScore = (float) bestScore;
                    // hitScore is a local because an argument passed with the explicit in modifier
                    // must be a variable.
                    return new SemanticSearchHit(file, in hitScore, ProviderName, match, content);
                }).ToArray());
        }
    }
}
