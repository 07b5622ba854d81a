/*
 * Splits a clause array into clauses that carry a regex and one flat word list built from all the
 * others, so callers can match patterns and words separately.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Lucene.Net.QueryParsers.Classic;

[DebuggerDisplay("Words = {Words}, Items = {Items}")]
internal class SearchClauseList
{
	public const bool IsEnabled = false;

	public readonly NamedItemList Words;

	public readonly SearchClause[] Items;

	public readonly List<SearchClause> Patterns;

	public SearchClauseList(SearchClause[] items)
	{
		Items = items;
		Patterns = items.Where((SearchClause t) => t.Pattern != null).ToList();
		Words = CollectWords(items.Where((SearchClause t) => t.Pattern == null));
	}

	private static NamedItemList CollectWords(IEnumerable<SearchClause> clauses)
	{
		// Whole-match clauses add one word of their full text ending at their furthest term end.
		// Terms ending at 3 and 8 give one word ending at 8. Other clauses add their terms as they
		// are.
		return new NamedItemList(clauses.SelectMany<SearchClause, SegmentWord>((SearchClause t) =>
		{
			if (!t.MatchWhole)
			{
				return t.Terms;
			}
			return new SegmentWord[1] { SegmentWord.EndingAt(t.Text, t.Terms.Max((SegmentWord w) => w.EndPosition)) };
		}).ToArray());
	}

	public SearchClause this[int index] => Items[index];

	public int Count => Items.Length;
}
