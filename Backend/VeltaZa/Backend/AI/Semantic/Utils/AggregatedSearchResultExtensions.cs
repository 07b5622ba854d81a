using VeltaZa.Backend.FileSearch.Semantic.Search;
using VeltaZa.Backend.Search.Contracts;

namespace VeltaZa.Backend.AI.Semantic.Utils;

/// <summary>
/// Semantic search results as answered to the client: each item's spans in blocks of consecutive spans.
/// </summary>
internal static class AggregatedSearchResultExtensions
{
    public static AggregatedSearchResultDto<T> ToDto<T>(this AggregatedSearchResult<T> result)
    {
        if (result is null)
        {
            return null;
        }

        return new AggregatedSearchResultDto<T>
        {
            TotalCount = result.TotalCount,
            Items = result.Items.Select(item => new AggregatedSearchItemDto<T>
            {
                Entity = item.Entity,
                Score = item.Score,
                BlockGroup = new TextBlockGroupDto { Blocks = ToBlocks(item.Elements) }
            }).ToList()
        };
    }

    private static List<TextBlockDto> ToBlocks(IReadOnlyList<ScoredElement> elements)
    {
        var blocks = new List<TextBlockDto>();
        var current = new List<TextSpanDto>();
        foreach (var element in elements.OrderBy(e => e.Element.Sequence))
        {
            if (current.Count > 0 && element.Element.Sequence != current[^1].Sequence + 1)
            {
                blocks.Add(new TextBlockDto { Spans = current.ToArray() });
                current.Clear();
            }

            current.Add(new TextSpanDto { Text = element.Element.Text, Sequence = element.Element.Sequence, Score = element.Score });
        }

        if (current.Count > 0)
        {
            blocks.Add(new TextBlockDto { Spans = current.ToArray() });
        }

        return blocks;
    }
}
