/*
 * Produces highlighted text for search hits by parsing the search argument into a query, opening a
 * query context to get an index reader, and handing both with a text source to the highlighter.
 * File requests first resolve the file by path, then read it either straight from the file stream
 * or through a provider tied to a matching lexical index entry. Lists of plain strings are
 * highlighted in parallel against one shared query context. Contexts returned by
 * CreateHighlightContextAsync stay open for the caller.
 */
using Priravio.Diagnostics;
using VeltaZa.Backend.FileSystem.AccessControl;
using VeltaZa.Backend.FileSystem.Analysis;
using VeltaZa.Backend.FileSystem.Documents;
using VeltaZa.Backend.FileSystem.Lexical;
using VeltaZa.Backend.FileSystem.Lexical.Analysis;
using VeltaZa.Backend.FileSystem.Lexical.Search;
using VeltaZa.Backend.FileSystem.Search.DemandAccess;
using VeltaZa.Backend.FileSystem.Search.Semantic;
using VeltaZa.Backend.FileSystem.Stream;
using VeltaZa.Backend.Search;
using VeltaZa.Backend.Search.Contracts;

namespace VeltaZa.Backend.FileSystem.Search;
internal class LexicalTextHighlighter(
    ILexicalDocumentStorage storage,
    IQueryParser queryParser,
    IKeywordAnalyzer keywordAnalyzer,
    IQueryTextAnalyzer queryTextAnalyzer,
    FileAclAppService fileAclAppService,
    ChunkDataFileStateProcessor chunkDataFileStateProcessor,
    SearchTextExtractor textExtractor,
    ITextHighlighter highlighter,
    IDemandFileAccessAppService fileAccessAppService,
    ILexicalQueryStoreManager lexicalQueryStoreManager,
    IChunkDataAppService chunkDataAppService
) : ILexicalTextHighlighter
{
    private readonly ILexicalDocumentStorage _storage = storage;
    private readonly IQueryParser _queryParser = queryParser;
    private readonly IKeywordAnalyzer _keywordAnalyzer = keywordAnalyzer;
    private readonly IQueryTextAnalyzer queryTextAnalyzer = queryTextAnalyzer;
    private readonly FileAclAppService _fileAclAppService = fileAclAppService;
    private ChunkDataFileStateProcessor _chunkDataFileStateProcessor = chunkDataFileStateProcessor;
    private readonly SearchTextExtractor _textExtractor = textExtractor;
    private readonly ITextHighlighter _highlighter = highlighter;
    private readonly IDemandFileAccessAppService fileAccessAppService = fileAccessAppService;
    private readonly ILexicalQueryStoreManager _queryStoreManager = lexicalQueryStoreManager;
    private IChunkDataAppService chunkDataAppService = chunkDataAppService;

    /// <summary>
    /// Highlights one field of one source and returns the joined fragments when any matched, the
    /// whole highlighted text when none did, and null when the highlighter returns nothing and the
    /// source reports no error.
    /// </summary>
    private async Task<string> GetFragments(FileSearchSystem.SmartDocumentSearch model, string field, StreamHighlightSource source)
    {
        Assertion.Assert(model.SearchArgument != null, "model.SearchArgument != null");
        var query = await _queryParser.ParseAnalyzedQueryAsync(model.SearchArgument, this.queryTextAnalyzer);
        // The context is disposed when this method returns, so the store and reader taken from it
        // must not outlive the call.
        using var queryContext = await _queryParser.CreateQueryContextAsync(query);
        var queryStore = _queryStoreManager.GetOrCreateStore(queryContext);
        var reader = ((ILexicalReaderSource)queryContext).GetReader();
        // Without caller options, fragments are capped at 50 characters each and 100 per document.
        var fragmentOptions = model.FragmentOptions ?? new FragmentOptions
        {
            FragCharSize = 50,
            MaxNumFragments = 100
        };
        var luceneQuery = queryStore.GetQuery();
        var smartDocument = model.SmartDocument;
        // A key is built only when the document carries a non-empty file id; otherwise the
        // highlighter gets a null key.
        var documentKey = !string.IsNullOrEmpty(smartDocument?.FileId)
            ? new HighlightDocumentKey(smartDocument.FileId, smartDocument.LexicalDocumentId)
            : null;

        var result = await _highlighter.HighlightAsync(
            new HighlightRequest(field, source, reader, fragmentOptions, luceneQuery, documentKey));
        // A null result is treated as a possible read failure: the source is opened again and any
        // error it recorded is rethrown instead of being returned as an empty highlight.
        if (result == null)
        {
            var error = (await source.OpenAsync()).Error;
            if (error != null)
            {
                throw error;
            }
            return null;
        }

        var fragments = result.GetFragments();
        if (fragments != null && fragments.Length > 0)
        {
            // Fragments are concatenated with no separator, so "ab" and "cd" come back as "abcd".
            return TextFragmentJoiner.Join(fragments, "");
        }
        return result.GetText();
    }

    public async Task<string[]> GetFragments(LexicalFragmentSearch model)
    {
        var argument = model.SearchArgument;
        var txtResult = model.TextFragments;
        return await this.GetFragments(argument, txtResult);
    }

    public Task<string[]> GetFragments(SearchInput input, string[] txtResult)
    {
        return this.GetFragments(SearchArgument.Create(input), txtResult);
    }

    public Task<LexicalHighlightContext> CreateHighlightContextAsync(SearchInput input)
    {
        return this.CreateHighlightContextAsync(SearchArgument.Create(input));
    }

    public async Task<LexicalHighlightContext> CreateHighlightContextAsync(SearchArgument argument)
    {
        // The query context is not disposed here; it goes into the returned context with the
        // query, so the holder of that context keeps it alive.
        var query = await _queryParser.ParseQueryAsync(argument);
        var queryContext = await _queryParser.CreateQueryContextAsync(query);
        return new LexicalHighlightContext(query, queryContext, _highlighter);
    }

    /// <summary>
    /// Uses the plain parse, not the analyzed parse used for file highlights. Each string becomes
    /// its own text source with an empty field name and up to 100 fragments.
    /// </summary>
    public async Task<string[]> GetFragments(SearchArgument model, string[] txtResult)
    {
        var query = await _queryParser.ParseQueryAsync(model);
        // Disposal waits until the awaited WhenAll below completes, so every highlight finishes
        // before the context is released.
        using var queryContext = await _queryParser.CreateQueryContextAsync(query);
        var reader = ((ILexicalReaderSource)queryContext).GetReader();
        var tasks = txtResult.Select(async text => await _highlighter.HighlightAsync(
            new HighlightRequest("", new TextHighlightSource(text), reader, new FragmentOptions { MaxNumFragments = 100 }),
            ""));
        // WhenAll keeps input order, so result i belongs to txtResult[i], and an empty input gives
        // an empty array.
        return await Task.WhenAll(tasks);
    }

    public async Task<string> GetHighlightAsync(FileSearchSystem.SmartDocumentSearch model)
    {
        var field = "Content";
        // When the path resolves to no file, null is returned rather than an exception.
        var file = await this.fileAccessAppService.GetFileAsync(model.Path, null);
        if (file == null)
        {
            return null;
        }
        // Only hits whose origin is "Semantic" read the file stream directly; every other origin,
        // including a missing SmartDocument, goes through the lexical entry.
        if (model.SmartDocument?.From == "Semantic")
        {
            var source = CreateSource(file, new FileStreamProvider(file));
            return await GetFragments(model, field, source);
        }
        return await GetLexicalHighlightAsync(model, file, field);
    }

    public async Task<string> GetContentHighlightAsync(FileSearchSystem.SmartDocumentSearch model)
    {
        var field = "Content";
        var file = await this.fileAccessAppService.GetFileAsync(model.Path, null);
        if (file == null)
        {
            return null;
        }
        // Unlike GetHighlightAsync, this ignores the hit's origin and always takes the lexical
        // path.
        return await GetLexicalHighlightAsync(model, file, field);
    }

    private StreamHighlightSource CreateSource(AccessibleFile file, FileStreamProvider provider)
    {
        return new StreamHighlightSource(_textExtractor, provider, StreamReadMode.Text);
    }

    public async Task<string> GetLexicalHighlightAsync(FileSearchSystem.SmartDocumentSearch model, AccessibleFile file, string field)
    {
        Assertion.Assert(model.SearchArgument != null, "model.SearchArgument != null");
        // The entry may be null, and the provider is then built with null.
        var lexicalDocument = FindLexicalDocument(model);
        var source = CreateSource(file, new LexicalFileStreamProvider(file, lexicalDocument));
        return await GetFragments(model, field, source);
    }

    /// <summary>
    /// Returns null at the first missing piece: no SmartDocument, no lexical id, or no stored
    /// entry.
    /// </summary>
    private LexicalDocumentEntry? FindLexicalDocument(FileSearchSystem.SmartDocumentSearch model)
    {
        var smartDocument = model.SmartDocument;
        if (smartDocument == null)
        {
            return null;
        }
        var lexicalDocumentId = smartDocument.LexicalDocumentId;
        if (!lexicalDocumentId.HasValue)
        {
            return null;
        }
        var entry = _storage.Find(lexicalDocumentId.Value);
        if (!entry.HasValue)
        {
            return null;
        }
        var document = entry.Value;
        // When a file id is known, the stored "Id" field must match it, so a lexical id pointing
        // at another file's entry is discarded; with no file id the entry is accepted unchecked.
        if (smartDocument.FileId != null && document.Document.Get("Id") != smartDocument.FileId)
        {
            return null;
        }
        return document;
    }
}
