// Aliases of the semantic part.

// SemanticIndexSettings' indexing options are the file index's IndexingOptions (041).
global using IndexingOptions = VeltaZa.FileSystem.SearchEngine.Index.IndexingOptions;

// A semantic chunk batch's results (SemanticEmbedPayload), made by SemanticEmbedPayloadFactory.eval_a(index, text, embedding), are the embed payloads
// SemanticEmbedPayloadFactory makes.

// A file's text span with its embedding (tz_AI_TextSpanEmbedding) is Models.cs' EmbeddingData; it stands under two more
// names: TextSpanAppService's ElementEmbedding and the TextSpanEmbedding of the span map (TextSpanEmbeddingMap) and indexer (gh_eval_a8x).
global using ElementEmbedding = VeltaZa.Backend.AI.Semantic.Embedding.EmbeddingData;
global using TextSpanEmbedding = VeltaZa.Backend.AI.Semantic.Embedding.EmbeddingData;

// ResolveTaskMapper's (Models.cs) file change is the change processor's change item, its search source the file system source.
global using FileChange = FileSystemChangeItem;
global using SearchSource = VeltaZa.Backend.FileSystem.FileSystemSource;

// The file records SemanticIndexingModule's vector searcher and indexer are of: 003's entity.
global using FileRecord = VeltaZa.Backend.FileSystem.Entities.FileRecord;

// The text embedding generator SemanticIndexingModule registers is the one of the semantic model folder.
global using TextEmbeddingGenerator = VeltaZa.Backend.FileSearch.Semantic.Embedding.Pooled.TextEmbeddingGenerator;
global using ITextEmbeddingGenerator = VeltaZa.Backend.FileSearch.Semantic.Embedding.ITextEmbeddingGenerator;

// SemanticQueryManager (an app service without actions) takes TextSpanAppService's services under other names: the query
// factory, the text embedding generator, the query helper, the file table's repository; its base is the semantic app service.
global using ISemanticFactory = VeltaZa.Backend.FileSearch.Semantic.Search.ISemanticSearchQueryFactory;
global using IEmbeddingGenerator = VeltaZa.Backend.FileSearch.Semantic.Embedding.ITextEmbeddingGenerator;
global using ISemanticSearchHelper = VeltaZa.Backend.FileSearch.Semantic.Search.ISemanticQueryHelper;
global using IFileSystemRepository = VeltaZa.Backend.FileSystem.IFileSystemRepository;
global using VeltaZaAppService = VeltaZa.AI.Semantic.VeltaZaAppService;
