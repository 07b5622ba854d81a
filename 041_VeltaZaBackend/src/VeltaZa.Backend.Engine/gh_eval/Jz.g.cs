using Lucene.Net.QueryParsers.Classic;
using VeltaZa.Backend.Search.Contracts.Models;

namespace VeltaZa.Backend.Engine;

using VeltaZa.Backend.Engine;

using System;
using System.Collections.Generic;
using System.Linq;


internal static class QueryClauseExtensions
{
	public static SearchFieldExpr eval_a(QueryTextItem exp)
	{
		{

			return new SearchFieldExpr((ParsedQueryNode)exp);
		}
	}
	public static bool eval_b(gh_eval_j0 exp)
	{
		{

			return exp.GetTerms().Any(e => eval_a(e));
		}
	}
	public static bool eval_b(ParsedQueryExpression exp)
	{
		{

			return exp.eval_c.Any(e => eval_a(e));
		}
	}
	public static bool eval_a(ParsedQueryTerm exp)
	{
		if (exp.s != SearchOccurrence.Must || !exp.eval_i)
		{

			return false;
		}

		if (exp.eval_f || exp.eval_g)
		{

			return false;
		}

		return !exp.eval_h;
	}
	public static bool eval_a(this SearchEngineSource v, SearchEngineSource r)
	{
		if (v != SearchEngineSource.Default)
		{

			return EnumFlagHelper.a<SearchEngineSource>(v, r);
		}

		return true;
	}

	public static SearchEngineSource eval_a(this ParsedQueryExpression exp)
	{
		{

			return eval_a(exp.b);
		}
	}

	public static SearchEngineSource eval_a<T>(this T[] items) where T : ParsedQueryNode
	{
		SearchEngineSource ret = SearchEngineSource.Default;
		for (int i = 0; i < items.Length; i++)
		{

			eval_a(items[i].eval_c, ref ret);
		}

		return ret;
	}

	public static SearchEngineSource eval_a(this KeywordMatchOptions x)
	{
		SearchEngineSource ret = SearchEngineSource.Default;
		eval_a(x, ref ret);
		return ret;
	}
	public static SearchEngineSource eval_a(this KeywordMatchOptions x, ref SearchEngineSource ret)
	{
		switch (x)
		{
			case KeywordMatchOptions.PathHierarchy:
			case KeywordMatchOptions.FullMatch:
			case KeywordMatchOptions.UltraQuery:
			case KeywordMatchOptions.Regex:
				{

					ret |= SearchEngineSource.Lexical;
					break;
				}
			case KeywordMatchOptions.Semantic:
				{

					ret |= SearchEngineSource.Semantic;
					break;
				}
			case KeywordMatchOptions.Default:
				{

					break;
				}
			default:
				{

					throw new ArgumentOutOfRangeException();
				}
		}

		return ret;
	}

	public static SearchEngineSource eval_a(SearchEngineSource[] items)
	{
		SearchEngineSource ret = SearchEngineSource.Default;
		if (items != null)
		{
			if (items.Length > 0)
			{

				ret = SearchEngineSource.Default;
				foreach (SearchEngineSource item in items)
				{

					ret |= item;
				}
			}

			return ret;
		}

		return SearchEngineSource.Default;
	}

	public static SearchEngineSource eval_b(string[] items)
	{
		if (items == null || items.Length == 0)
		{

			return SearchEngineSource.Default;
		}

		return eval_a(items);
	}

	private static SearchEngineSource eval_a(string[] items)
	{
		SearchEngineSource ret = SearchEngineSource.Default;
		foreach (string item in items)
		{

			if (Enum.TryParse(item, out SearchEngineSource e))
			{

				ret |= e;
			}
		}

		return ret;
	}

	public static bool eval_a<T>(this System.Collections.Generic.IEnumerable<T> list) where T : ParsedQueryNode
	{
		return list.eval_a(x => x.b == SearchOccurrence.Default || x.b == SearchOccurrence.Should || x.b == SearchOccurrence.Must);
	}

	public static bool eval_a<T>(this System.Collections.Generic.IEnumerable<T> list, Func<T, bool> func) where T : ParsedQueryNode
	{
		if (list != null)
		{

			return list.Any(func);
		}

		return false;
	}


	public static bool eval_a(this gh_eval_j0 exp)
	{
		return exp.GetClauses().Any(x => ((IEnumerable<ParsedQueryTerm>)x.b.b).eval_a<ParsedQueryTerm>());
	}

	public static bool eval_a(this gh_eval_j0 exp, System.Func<ParsedQueryTerm, bool> call)
	{
		return exp.GetClauses().Any(x => x.b.b.eval_a(call));
	}
	public static bool eval_b(this QueryKeywordGroup exp)
	{
		return ((IEnumerable<QueryTextGroupItem>)exp.Items).eval_a();
	}

	public static bool eval_a(this QueryKeywordGroup exp)
	{
		return exp.eval_a(KeywordMatchOptions.UltraQuery);
	}

	public static bool eval_a(this QueryKeywordGroup exp, KeywordMatchOptions search_mode)
	{
		if (exp.Items != null && exp.Items.Length > 0)
		{

			return exp.Items.Any(x => x.SearchMode == search_mode || x.SearchMode.HasFlag(search_mode));
		}

		return false;
	}

	public static bool eval_a(this IEnumerable<QueryTextItem> items, KeywordMatchOptions search_mode)
	{
		return items.Any(x => x.SearchMode == search_mode || x.SearchMode.HasFlag(search_mode));
	}
	public static string eval_a(this IEnumerable<QueryTextItem> resource)
	{
		return string.Join(' ', resource.Select(v => v.Text));
	}

	public static string eval_a(this IEnumerable<ParsedQueryTerm> resource)
	{
		return string.Join(' ', resource.Select(v => v.r));
	}



	public static bool eval_e(this SearchOccurrence ks)
	{
		switch (ks)
		{
			case SearchOccurrence.Should:
			case SearchOccurrence.Default:
				{

					return true;
				}
		}

		return false;
	}

	public static bool eval_d(this SearchOccurrence ks)
	{
		switch (ks)
		{
			case SearchOccurrence.Must:
				{

					break;
				}
			case SearchOccurrence.Not:
				{

					return true;
				}
			default:
				{
					return false;
				}
		}

		return true;
	}



	public static bool eval_c(this SearchOccurrence ks)
	{
		return ks == SearchOccurrence.Must;
	}

	public static bool eval_b(this SearchOccurrence ks)
	{
		switch (ks)
		{
			case SearchOccurrence.Should:
			case SearchOccurrence.Default:
			case SearchOccurrence.Must:
				{
					return true;
				}
		}

		return false;
	}

	public static bool eval_a(this SearchOccurrence ks)
	{
		return ks == SearchOccurrence.Not;
	}
	public static IEnumerable<ParsedQueryCondition> eval_a(this IEnumerable<ParsedQueryNode> exp)
	{
		return exp.Where(v => v is ParsedQueryCondition).Cast<ParsedQueryCondition>();
	}

	public static FileSearchClauses eval_a(ICollection<ParsedQueryCondition> expressions)
	{
		ClauseSet and = null;
		ClauseSet should = null;
		ClauseSet not = null;
		ParsedQueryCondition[] setBooleanClauses = expressions.Where(v => v.eval_f || v.eval_h).ToArray();
		ParsedQueryCondition[] setBool2Clauses = expressions.Where(v => v.eval_g || v.eval_h).ToArray();
		ParsedQueryCondition[] setMustNotBooleanClauses = expressions.Where(v => v.eval_i).ToArray();
		if (setBooleanClauses.Length != 0)
		{

			and = eval_b(setBooleanClauses);
		}

		if (setBool2Clauses.Length != 0)
		{

			should = eval_b(setBool2Clauses);
		}

		if (setMustNotBooleanClauses.Length != 0)
		{

			not = eval_b(setMustNotBooleanClauses);
		}

		return new FileSearchClauses(and, should, not);
	}
	public static ClauseSet eval_b(IEnumerable<ParsedQueryCondition> items)
	{
		var lb = items.ToLookup(c => c.eval_s.s);
		var rq = eval_a(lb[SearchOccurrence.Default].Concat(lb[SearchOccurrence.Should])).ToArray();
		SearchClause[] c = eval_a(lb[SearchOccurrence.Must]).ToArray();
		SearchClause[] n = eval_a(lb[SearchOccurrence.Not]).ToArray();
		return new ClauseSet(new SearchClauseList(rq), new SearchClauseList(c), new SearchClauseList(n));
	}

	internal static IEnumerable<SearchClause> eval_a(IEnumerable<ParsedQueryCondition> expressions)
	{
		foreach (ParsedQueryCondition item in expressions)
		{

			yield return new SearchClause(item.r, item.eval_z, item.s, item.eval_u, item.eval_t, item.eval_w, item.eval_q);
		}

		yield break;
	}
}
