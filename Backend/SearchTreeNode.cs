using System.Collections.Generic;
using System.Linq;
using VeltaZa.Backend.Search.Contracts.Models;

/// <summary>
/// A node of a search tree (the api/Search/SearchTree query): a group of nodes joined by its operator, or a keyword, or a visual subject.
/// </summary>
internal class SearchTreeNode
{
    public SearchTreeNodeKind Kind { get; set; }

    public SearchLogicOperator Operator { get; set; }

    public SearchTreeNode[] Items { get; set; }

    public SearchTreeKeyword Keyword { get; set; }

    public SearchTreeVisualSubject VisualSubject { get; set; }

    /// <summary>
    /// The keywords and visual subjects under this node (itself when it is one).
    /// </summary>
    public IEnumerable<SearchTreeNode> EnumerateLeaves()
    {
        return Kind == SearchTreeNodeKind.Group
            ? (Items ?? new SearchTreeNode[0]).SelectMany(item => item.EnumerateLeaves())
            : new[] { this };
    }
}
