using System.Linq;
using VeltaZa.Backend.Search.Contracts.Models;

namespace VeltaZa.Backend.Search.Engine2;

/// <summary>
/// Whether an And group of lexical keywords and exact visual subjects runs as one index search: the visual subjects
/// filter the keywords' hits, so each of the group's items must be a leaf or an And group.
/// </summary>
internal static class SearchTreeCombination
{
    public static bool CanCombineLexicalAndVisualSubjects(SearchTreeNode node)
    {
        return node.Items.All(item => item.Kind != SearchTreeNodeKind.Group || item.Operator == SearchLogicOperator.And);
    }
}
