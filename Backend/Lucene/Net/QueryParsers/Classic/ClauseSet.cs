/*
 * Groups parsed search clauses into included and excluded lists and reports whether any clause is
 * present. The nested include holder builds one combined list at construction, with must clauses
 * ahead of should clauses. HasAny checks that combined list first and only then the exclude list.
 */
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Lucene.Net.QueryParsers.Classic;

[DebuggerDisplay("ShouldInclude = {ShouldInclude}, MustInclude = {MustInclude}, Exclude = {Exclude}")]
internal class ClauseSet
{
    public class IncludeClauses
    {
        public readonly SearchClauseList All;

        public readonly SearchClauseList Should;

        public readonly SearchClauseList Must;

        public IncludeClauses(SearchClauseList must, SearchClauseList should)
        {
            Should = should;
            Must = must;
            // Built once, with must items first: two must clauses and one should clause give three
            // items in that order. The new list sorts them again into pattern clauses and word
            // clauses.
            All = new SearchClauseList(must.Items.Concat(should.Items).ToArray());
        }
    }

    public readonly IncludeClauses Include;

    public readonly SearchClauseList Exclude;

    /// <summary>
    /// Takes should before must, while IncludeClauses takes must before should, so callers must
    /// keep the order.
    /// </summary>
    public ClauseSet(SearchClauseList should, SearchClauseList must, SearchClauseList exclude)
    {
        Include = new IncludeClauses(must, should);
        Exclude = exclude;
    }

    /// <summary>
    /// A null list counts as empty, so this is true only when at least one include or exclude
    /// clause exists.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool HasAny()
    {
        IncludeClauses include = Include;
        if (include != null)
        {
            SearchClauseList all = include.All;
            if (all != null && all.Count > 0)
            {
                return true;
            }
        }
        SearchClauseList exclude = Exclude;
        if (exclude == null)
        {
            return false;
        }
        return exclude.Count > 0;
    }
}
