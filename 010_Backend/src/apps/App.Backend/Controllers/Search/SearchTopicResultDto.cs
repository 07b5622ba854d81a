using System.Collections.Generic;
using Priravio.Collections.Pagination;

/// <summary>
/// The answer of api/Search/MoreSimilarPrivate: the files like the given one and, per field, the words they were looked
/// for with.
/// </summary>
internal class SearchTopicResultDto
{
    public SearchTopicResultDto(gh_eval_ab8<gh_eval_aup> items)
    {
        Items = items;
    }

    public gh_eval_ab8<gh_eval_aup> Items { get; }

    public Dictionary<string, string[]> FieldWords { get; set; }
}
