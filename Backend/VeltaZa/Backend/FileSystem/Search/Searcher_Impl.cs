/*
 * Supports a Lucene-backed file search: it carries per-key skip counts from one result page to the
 * next, turns query-type strings into LuceneQueryType flags and search fields, and builds
 * highlighted search results. SetSkipCount records how many hits each lowercased key produced and
 * adds the counts already held in the incoming SearchState. ResumePaginationIfNeeded later reads
 * those counts back through the same lowercasing, so both must keep using
 * Tokenized_ContentTypeFieldName. CreateSearchResultAsync highlights the name, the directory and
 * optionally the content through the highlighter, then wraps them via ToSearchResult. The
 * remaining members are flag predicates over LuceneQueryType.
 */
using System.Runtime.CompilerServices;
using Lucene.Net.Analysis;
using Lucene.Net.Search;
using Lucene.Net.Search.Highlight;
using Microsoft.Extensions.Logging;
using Priravio.Collections.Pagination;
using VeltaZa.Backend.FileSystem.Search.QueryInputs;
using VeltaZa.Backend.Search.Contracts.Dtos;

namespace VeltaZa.Backend.FileSystem.Search;

internal static partial class Searcher_Impl {
    public const string TEST1 = "test1";
    public const string PAGINATION_STATE = "paginationState";

    /// <summary>
    /// Builds the next SearchState by counting this page's hits per lowercased key and adding the
    /// counts carried in the input's state; pagination comes from the page, not from the input.
    /// </summary>
    public static SearchState SetSkipCount(PagedItems<FileSearchHit> page, Query_Input input) {
        // A null Items collection yields an empty dictionary, so only carried-over counts survive.
        var inputBySingleTerms = page.Items?
            .GroupBy(k => Tokenized_ContentTypeFieldName(k.Key))
            .ToDictionary(k => k.Key, k => new TermInfo(k.Count())) ?? new Dictionary<string, TermInfo>();

        // When State or its States is null, nothing is carried over and only this page's counts
        // are returned.
        var leftOverBySingleTerms = ((IPagedQuery)input).State?.States;

        if (leftOverBySingleTerms is { Count: > 0 }) {
            // note: this SUMS all those elements up.
            foreach (var (term, termInfo) in leftOverBySingleTerms) {
                // A key that appears only in the carried state is copied unchanged.
                if (!inputBySingleTerms.TryGetValue(term, out var alsoTermInfo)) {
                    inputBySingleTerms[term] = termInfo;
                    continue;
                }

                // Example: this page has 3 hits keyed "Docs" and the state holds docs=5, so the
                // new entry is docs=8.
                inputBySingleTerms[term] = new TermInfo(termInfo.SkipCount + alsoTermInfo.SkipCount);
            }
        }

        return new SearchState {
            Pagination = page.Pagination, States = inputBySingleTerms
        };
    }

    /// <summary>
    /// The Query_Input overload takes both state and pagination from the input's IPagedQuery view.
    /// </summary>
    public static Field_PaginationOutput ResumePaginationIfNeeded(this Query_Input input, string key) {
        return ResumePaginationIfNeeded(((IPagedQuery)input).State, key, ((IPagedQuery)input).Pagination);
    }

    /// <summary>
    /// The combined overload takes the state from Criteria but the pagination from the combined
    /// input itself.
    /// </summary>
    public static Field_PaginationOutput ResumePaginationIfNeeded(this Query_Input_Combined input, string key) {
        return ResumePaginationIfNeeded(((IPagedQuery)input.Criteria).State, key, input.Pagination);
    }

    /// <summary>
    /// Looks up the skip count for the lowercased key, or uses 0 when there is no state or no
    /// entry; the take count always comes from new_pagination and descriptionStore is fixed at
    /// 1000. Example: state docs=8, key "Docs", take 20 gives skip 8 and take 20.
    /// </summary>
    public static Field_PaginationOutput ResumePaginationIfNeeded(SearchState? input, string key, IPagination new_pagination) {
        var states = input?.States;

        if (states is null || !states.TryGetValue(Tokenized_ContentTypeFieldName(key), out var termInfo)) {
            return new Field_PaginationOutput(
                skipCount: 0,
                takeCount: new_pagination.TakeCount,
                descriptionStore: 1000
            );
        }

        return new Field_PaginationOutput(
            skipCount: termInfo.SkipCount,
            takeCount: new_pagination.TakeCount,
            descriptionStore: 1000
        );
    }

    /// <summary>
    /// Lowercasing with the invariant culture makes "Docs" and "DOCS" share one entry in both
    /// SetSkipCount and ResumePaginationIfNeeded.
    /// </summary>
    public static string Tokenized_ContentTypeFieldName(string input) {
        return input.ToLowerInvariant();
    }

    /* implementation */

    public static LuceneQueryType MapLuceneQueryType(string? value) {
        // Null or empty input defaults to Path.
        if (string.IsNullOrEmpty(value)) {
            return LuceneQueryType.Path;
        }

        // Items are split on commas without trimming, so "Name, Content" passes " Content" to the
        // switch as is.
        var foundCustomValue = MapLuceneQueryType(value.Split(','));

        // default is the zero value with no flags set, which happens when no item is recognised;
        // for example "foo" maps to Path.
        return foundCustomValue == default
            ? LuceneQueryType.Path
            : foundCustomValue;
    }

    /// <summary>
    /// ORs the flags for every recognised item, so "Name,Content" gives Name|Content. Matching is
    /// case-sensitive, and unknown items are ignored.
    /// </summary>
    public static LuceneQueryType MapLuceneQueryType(IEnumerable<string> values) {
        LuceneQueryType foundCustomValue = default;

        foreach (var s in values) {
            switch (s) {
                case "Name":
                    foundCustomValue |= LuceneQueryType.Name;
                    break;
                case "Path":
                    foundCustomValue |= LuceneQueryType.Path;
                    break;
                case "Content":
                    foundCustomValue |= LuceneQueryType.Content;
                    break;
                // Directory is an alias for Path and Extension is an alias for Name.
                case "Directory":
                    foundCustomValue |= LuceneQueryType.Path;
                    break;
                case "Extension":
                    foundCustomValue |= LuceneQueryType.Name;
                    break;
                case "RecognitionTags":
                    foundCustomValue |= LuceneQueryType.RecognitionTags;
                    break;
                default:
                    // Any other item is parsed by enum name, so names such as Fuzzy also combine
                    // in; unparseable items add nothing.
                    if (Enum.TryParse<LuceneQueryType>(s, out var parsed)) {
                        foundCustomValue |= parsed;
                    }
                    break;
            }
        }

        return foundCustomValue;
    }

    /// <summary>
    /// ORs every value that parses as a TEnum name into an int and converts the result back; no
    /// parseable value gives zero.
    /// </summary>
    private static TEnum CombineFlags<TEnum>(string[] values) where TEnum : struct, Enum {
        var combined = 0;

        foreach (var value in values) {
            if (Enum.TryParse<TEnum>(value, out var parsed)) {
                combined |= (int)(object)parsed;
            }
        }

        return (TEnum)(object)combined;
    }

    /// <summary>
    /// The checks run in priority order: Fields, Path with Content, Path, Name, Content,
    /// RecognitionTags, and All when no flag matches. Example: Name|Path returns only the Path
    /// fields, because Path is checked before Name.
    /// </summary>
    public static SearchField[] MapLuceneQueryType(LuceneQueryType queryType) {
        if ((queryType & LuceneQueryType.Fields) != 0) {
            // With Fields set, the result is one field chosen by MapLuceneQueryTypeToField.
            return [MapLuceneQueryTypeToField(queryType)];
        }

        if ((queryType & LuceneQueryType.Path) != 0 && (queryType & LuceneQueryType.Content) != 0) {
            return SearchFields.PathAndContent();
        }

        if ((queryType & LuceneQueryType.Path) != 0) {
            return SearchFields.Path();
        }

        if ((queryType & LuceneQueryType.Name) != 0) {
            return SearchFields.Name();
        }

        if ((queryType & LuceneQueryType.Content) != 0) {
            return SearchFields.Content();
        }

        if ((queryType & LuceneQueryType.RecognitionTags) != 0) {
            return SearchFields.RecognitionTags();
        }

        return SearchFields.All;
    }

    /// <summary>
    /// Name wins over Path, which wins over Content; the fallback is NameField, including when only
    /// RecognitionTags is set.
    /// </summary>
    internal static SearchField MapLuceneQueryTypeToField(LuceneQueryType queryType) {
        if (queryType.IsSet(LuceneQueryType.Name)) {
            return SearchFields.NameField;
        }

        if (queryType.IsSet(LuceneQueryType.Path)) {
            return SearchFields.PathField;
        }

        if (queryType.IsSet(LuceneQueryType.Content)) {
            return SearchFields.ContentField;
        }

        return SearchFields.NameField;
    }

    /// <summary>
    /// LexicalDocumentId is copied only when the hit is a FileSearchHit, otherwise it stays null.
    /// Details passed in replace the hit's own.
    /// </summary>
    public static FileSearchResult ToSearchResult<T>(this SearchHit<T, ContentDetails> hit, ContentDetails? details = null) where T : FileSystemEntryDto {
        var lexicalDocumentId = (hit as FileSearchHit)?.LexicalDocumentId;

        if (hit.Item is FileDto file) {
            return new FileSearchResult(file, details ?? hit.GetDetails(), hit.Key, hit.Score) {
                LexicalDocumentId = lexicalDocumentId
            };
        }

        return new FileSearchResult(hit.Item, details ?? hit.GetDetails(), hit.Key, hit.Score) {
            LexicalDocumentId = lexicalDocumentId
        };
    }

    /// <summary>
    /// Highlights the name, then the directory, then the content unless skipContent is set, and
    /// packs them with the entry's path, read status, flags and recognition tags into the result.
    /// </summary>
    public static async Task<FileSearchResult> CreateSearchResultAsync(FileSearchHit hit, Query_Input_Combined input, LuceneQueryContext queryContext,
        IContentExtractor contentExtractor, ISearchHighlighter highlighter, bool skipContent) {
        var criteria = input.Criteria;
        var query = queryContext.Query;
        var highlightSettings = ((IHasHighlightSettings)input).HighlightSettings;
        var entry = hit.Item;
        var details = hit.GetDetails();
        var name = entry.Name;

        string? approximateName = null;
        // Approximate name highlighting needs a Fuzzy or Similar query type, an approximate term
        // in the search text, and a name that FileNames accepts as a candidate.
        var useApproximateName = input.RequiresApproximateNameMatch() && FileNames.IsApproximateMatchCandidate(name);

        if (useApproximateName) {
            approximateName = await HighlightApproximateNameAsync(hit, input, highlighter, criteria, name, query, highlightSettings);
            // A null approximate highlight falls back to regular Name highlighting.
            useApproximateName = approximateName != null;
        }

        string? highlightedName;

        // An approximate result equal to the plain name counts as no highlight, so regular Name
        // highlighting runs instead.
        if (useApproximateName && approximateName != name) {
            highlightedName = approximateName;
        } else {
            highlightedName = await HighlightFieldAsync("Name", name, hit, highlighter, query, highlightSettings);
        }

        string? highlightedDirectory = null;

        if (entry.Directory != null) {
            highlightedDirectory = await HighlightFieldAsync("Directory", entry.Directory, hit, highlighter, query, highlightSettings);
        }

        string? content = null;

        if (!skipContent) {
            // Stored content is preferred; only when none is stored is the text extracted from the
            // file at the hit's location.
            IContentSource source = details?.Content is { } storedContent
                ? new StringContentSource(storedContent)
                : new FileContentSource(contentExtractor, new FileContentReference(entry, hit.Location), ContentExtraction.Default);

            // When the highlighter returns null, the first 512 characters of the same source
            // become the preview instead.
            content = await HighlightFieldAsync("Content", source, hit, highlighter, query, highlightSettings)
                ?? await ReadPreviewAsync(source, 512);
        }

        // A stored status wins; otherwise the status is Read only if content is not null, so
        // skipContent gives NotRead.
        var status = details?.ContentReadStatus
            ?? (content != null ? ContentReadStatus.Read : ContentReadStatus.NotRead);

        return hit.ToSearchResult(new ContentDetails(
            highlightedName,
            highlightedDirectory,
            ((IHasPath)entry).Path,
            content,
            status,
            details?.Flags,
            details?.RecognitionTags
        ));
    }

    /// <summary>
    /// Returns null or short text unchanged and cuts longer text to maxLength UTF-16 characters.
    /// </summary>
    private static async Task<string?> ReadPreviewAsync(IContentSource source, int maxLength) {
        var content = await source.ReadAsync();

        if (content is null || content.Length <= maxLength) {
            return content;
        }

        return content.Substring(0, maxLength);
    }

    private static Task<string?> HighlightFieldAsync(string fieldName, string text, FileSearchHit hit, ISearchHighlighter highlighter,
        Query query, HighlightSettings settings, HighlightMode mode = default, MatchKind matchKind = default) {
        return HighlightFieldAsync(fieldName, new StringContentSource(text), hit, highlighter, query, settings, mode, matchKind);
    }

    private static async Task<string?> HighlightFieldAsync(string fieldName, IContentSource source, FileSearchHit hit, ISearchHighlighter highlighter,
        Query query, HighlightSettings settings, HighlightMode mode = default, MatchKind matchKind = default) {
        // A lexical reference is sent only when the hit names a lexical index.
        var lexicalReference = hit.LexicalIndexName is { } indexName
            ? new LexicalDocumentReference(indexName, hit.LexicalDocumentId)
            : null;

        return await highlighter.HighlightAsync(
            new HighlightRequest(fieldName, source, settings, query, lexicalReference, mode, matchKind),
            ""
        );
    }

    /// <summary>
    /// Blank text or a missing analyzer returns null without calling LuceneHighlighting.
    /// </summary>
    public static string? GetBestFragments(string fieldName, string? text, Highlighter highlighter, Analyzer? analyzer, int maxFragments, ILogger logger) {
        if (string.IsNullOrWhiteSpace(text) || analyzer is null) {
            return null;
        }

        return LuceneHighlighting.GetBestFragments(fieldName, text, highlighter, analyzer, maxFragments, logger);
    }

    /// <summary>
    /// The search text is parsed only after the query type is known to be Fuzzy or Similar.
    /// </summary>
    public static bool RequiresApproximateNameMatch(this Query_Input_Combined input) {
        if (!IsApproximateQueryType(input.QueryType)) {
            return false;
        }

        return SearchTerms.ContainsApproximateTerm(SearchTermParser.Parse(input.SearchText));
    }

    public static bool IsApproximateQueryType(this LuceneQueryType input) {
        return input.HasFlag(LuceneQueryType.Fuzzy) || input.HasFlag(LuceneQueryType.Similar);
    }

    public static bool IsNameOrAnyOtherFileInfoInquiryType(this LuceneQueryType input) {
        return input.HasFlag(LuceneQueryType.Name) || input.HasFlag(LuceneQueryType.Path);
    }

    public static bool IsContentLuceneQuery(this Query_Input input) {
        return IsContentLuceneQuery(input.LuceneQueryType);
    }

    public static bool IsContentLuceneQuery(this Query_Input_Combined input) {
        return input.Criteria.LuceneQueryType.IsSet(LuceneQueryType.Content);
    }

    public static bool IsContentLuceneQuery(this LuceneQueryType input) {
        return input.IsSet(LuceneQueryType.Content);
    }

    /// <summary>
    /// Gives the same answer as IsNameOrAnyOtherFileInfoInquiryType: true when Name or Path is set.
    /// </summary>
    public static bool IsNameOrAnyOtherDirectoryInfoInquiryType(this LuceneQueryType input) {
        return Search_IsNameOrAnyOtherFileInfoInquiryType(input);
    }

    public static bool Search_IsNameOrAnyOtherFileInfoInquiryType(this LuceneQueryType input) {
        return input.HasFlag(LuceneQueryType.Name) || input.HasFlag(LuceneQueryType.Path);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)] public static bool IsRangedLuceneQuery(this Query_Input input) {
        return IsRangedLuceneQuery(input.LuceneQueryType);
    }

    /// <summary>
    /// A query counts as ranged when Content or RecognitionTags is set, the same test as
    /// IsContentOrRecognitionTagsQueryType.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)] public static bool IsRangedLuceneQuery(this LuceneQueryType input) {
        return input.HasFlag(LuceneQueryType.Content) || input.HasFlag(LuceneQueryType.RecognitionTags);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)] public static bool IsContentOrRecognitionTagsQueryType(this LuceneQueryType input) {
        return input.HasFlag(LuceneQueryType.Content) || input.HasFlag(LuceneQueryType.RecognitionTags);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)] public static bool IsRecognitionTagsReferenceQueryType(this Query_Input input) {
        return IsRecognitionTagsReferenceQueryType(input.LuceneQueryType);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)] public static bool IsRecognitionTagsReferenceQueryType(this LuceneQueryType input) {
        return input.HasFlag(LuceneQueryType.RecognitionTags);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)] public static bool IsContentQueryType(this LuceneQueryType input) {
        return input.HasFlag(LuceneQueryType.Content);
    }

    /// <summary>
    /// A query is a content search when the Content flag is set, or when Fields is set and the
    /// custom fields include "Content".
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)] public static bool IsContentSearch(this Query_Input input) {
        if (IsContentQueryType(input.LuceneQueryType)) {
            return true;
        }

        return CustomFieldsIncludeContent(input);
    }

    private static bool CustomFieldsIncludeContent(Query_Input input) {
        if ((input.LuceneQueryType & LuceneQueryType.Fields) == 0) {
            return false;
        }

        return input.Fields.ContainsField("Content");
    }
}
