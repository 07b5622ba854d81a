using System.Collections.Generic;
using Priravio.Collections.Pagination;
using VeltaZa;

/// <summary>
/// The answer of api/Search/MoreSimilarPrivate: the files like the given one and, per field, the words they were looked
/// for with.
/// </summary>
internal class SearchTopicResultDto
{
    public SearchTopicResultDto(IPagedResult<FileSearchResultEntry> items)
    {
        Items = items;
    }

    public IPagedResult<FileSearchResultEntry> Items { get; }

    public Dictionary<string, string[]> FieldWords { get; set; }
}
