/*
 * Serves a paged similar-document lookup, content info by file id, and pending content held in a
 * cache. Document text is taken from the indexed field when present; otherwise it is extracted
 * from the stored file, using a format from the lexical store when one is found.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Priravio.Collections.Pagination;
using Priravio.Diagnostics;
using Study.Backend.Application.AttributedText.Buffer;
using Study.Backend.AttributedText.Predictor;
using Study.Backend.Common;
using Study.Backend.Contracts.FileSearch.Content;
using Study.Backend.FileSearching;

namespace Study.Backend.App.Controller;

partial class SearchController
{
    /// <summary>
    /// Returns null when the requested field is not searchable or the similar search finds nothing;
    /// otherwise it maps the found items through the similar searcher.
    /// </summary>
    public async Task<PaginatedResult<SimilarResult>?> GetAssociatedAsync(PaginatedRequest request, SimilarCondition condition)
    {
        var page = request.ToParameter();
        if (!SearchFields.IsSearchable(page.GetFieldName()))
            return null;
        var pagination = page.ToPagination();
        _ = pagination.TakeCount;
        var result = await SearchSimilarAsync(condition, request);
        // A null result, null item list or zero items all give null rather than an empty page.
        if ((result?.Items?.Count ?? 0) == 0)
            return null;
        var items = await _similarSearcher.GetSimilarResultsAsync(result!.Items);
        return new(new PaginationContext(pagination, 0), items);
    }

    private async Task<string?> GetContentAsync(IndexedDocument document, string fileId)
    {
        var content = document.FieldTexts.Content;
        if (!string.IsNullOrEmpty(content))
            return content;
        Assertion.Assert(fileId != null);
        var file = await _fileStore.GetAsync(fileId);
        if (file == null)
            return null;
        // Documents without a lexical id get a null format for extraction.
        DocumentFormat? format = document.LexicalDocumentId is { } lexicalId
            ? _lexicalStore.FindFormat(lexicalId)
            : null;
        var text = await _textExtractor.ExtractAsync(new TextExtractionRequest(file, format));
        // Extracted text that is only whitespace counts as no content.
        return string.IsNullOrWhiteSpace(text) ? null : text;
    }

    public async Task<ApiResponse<ContentInfo>> GetContentInfoAsync(string fileId)
    {
        return await LoadContentInfoAsync(fileId);
    }

    public async Task<ApiResponse<ContentInfo>> GetPendingContentAsync(string id)
    {
        EnsureAvailable<ApiResponse<ContentInfo>>();
        // An id missing from the cache throws instead of returning an empty response.
        if (!_cache.TryGetValue(id, out var value))
            throw new InvalidOperationException("Not exists");
        return await ReadPendingContentAsync(value as PendingContent);
    }
}
