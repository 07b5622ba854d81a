/*
 * Models a search query as a tree whose nodes carry a kind, an operator and optionally child
 * items, a keyword or a visual subject. DFS walks the tree pre-order, and the two filters reuse
 * that walk to collect payloads from leaves of the matching kind.
 */
using System.Diagnostics;

namespace VeltaZa.Backend.Search.Contracts.Entries.Evaluation;

[DebuggerDisplay($"Kind={{{nameof(Kind)}}}, Keyword={{{nameof(Keyword)}?.Text}}, VisualSubject={{{nameof(VisualSubject)}?.Id}}, Items={{{nameof(Items)}?.Length}}")]
class SearchQueryNode
{
    public required SearchQueryNodeKind Kind { get; set; }
    public SearchQueryNodeOperator Operator { get; set; }
    public SearchQueryNode[]? Items { get; set; }
    public SearchKeyword? Keyword { get; set; }
    public SearchVisualSubject? VisualSubject { get; set; }

    public IEnumerable<SearchQueryNode?> DFS()
    {
        yield return this;

        // With null or empty Items the walk stops at this node; a root with children A (holding
        // A1) and B yields root, A, A1, B.
        if (Items is not { Length: > 0 })
            yield break;

        foreach (var node in Items)
        {
            foreach (var subNode in node.DFS())
            {
                yield return subNode;
            }
        }
    }

    public IEnumerable<SearchKeyword?> FilterKeywords()
        => DFS().Where(t => t?.Kind == SearchQueryNodeKind.KeywordLeaf && t.Keyword != null).Select(t => t?.Keyword);
    
    public IEnumerable<SearchVisualSubject?> FilterVisualSubjects()
        => DFS().Where(t => t?.Kind == SearchQueryNodeKind.VisualSubjectLeaf && t.VisualSubject != null).Select(t => t?.VisualSubject);
}
