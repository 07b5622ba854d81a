/*
 * Contracts for file search: providers that return paginated index items, the scopes and types of
 * the fields searched, filter field names, request interceptors, the Lucene index context,
 * highlighting and enrichment of results.
 */
namespace VeltaZa.FileSystem;

using Lucene.Net.Analysis;
using Priravio.Collections.Pagination;

internal interface IFileSystemSearchProvider
{
    string GetName();
    /// <summary>
    /// minScore defaults to -1f.
    /// </summary>
    Task<PaginatedResult<FileIndexItem>> Search(SearchRequestContext context, float minScore = -1f);
}

/// <summary>
/// Combined scopes are bitwise ORs: NamePath 10 is Name (2) plus Path (8), and ContentPath 12 is
/// Content (4) plus Path (8).
/// </summary>
internal enum FileSearchFieldScope
{
    None = 0,
    Name = 2,
    Content = 4,
    Path = 8,
    NamePath = 10,
    ContentPath = 12
}

internal enum FileSearchFieldType
{
    Default = 0,
    Name = 2,
    FullText = 16
}

/// <summary>
/// Constant field names used as keys for file filters.
/// </summary>
internal static class FileFilterFields
{
    public const string Name = "Name";
    public const string ExtensionName = "ExtensionName";
    public const string AbsolutePath = "AbsolutePath";
    public const string Regex = "Regex";
    public const string RegexPath = "RegexPath";
    public const string RegexName = "RegexName";
    public const string RegexDirectory = "RegexDirectory";
    public const string FileSize = "FileSize";
    public const string FileTextLength = "FileTextLength";
}

internal interface ISearchRequestInterceptor
{
    ValueTask Intercept(SearchRequestContext context);
}

internal interface ILuceneIndexContext
{
    IndexReaderHolder ReaderHolder { get; }
    IndexWriterHolder WriterHolder { get; }
    LuceneQueryBuilder QueryBuilder { get; }
    Analyzer GetAnalyzer();
    SearchHighlighter CreateHighlighter(SearchRequestContext context);
}

internal interface ISearchHighlightApplier
{
    void Apply(SearchRequestContext context, SearchHighlighter highlighter);
}

internal interface IFileIndexItemEnricher
{
    Task Enrich(IList<FileIndexItem> items, FileItemBatchContext context);
}
