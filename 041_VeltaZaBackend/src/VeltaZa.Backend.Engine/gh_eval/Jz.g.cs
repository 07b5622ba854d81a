using Lucene.Net.QueryParsers.Classic;
using VeltaZa.Backend.Search.Contracts.Models;

namespace VeltaZa.Backend.Engine;

using VeltaZa.Backend.Engine;

using System;
using System.Collections.Generic;
using System.Linq;


internal static class gh_eval_jz
{
	public static gh_eval_j4 eval_a(gh_eval_j7 exp)
	{
		{

			return new gh_eval_j4((gh_eval_ju)exp);
		}
	}
	public static bool eval_b(gh_eval_j0 exp)
	{
		{

			return exp.eval_m().Any(e => eval_a(e));
		}
	}
	public static bool eval_b(gh_eval_j1 exp)
	{
		{

			return exp.eval_c.Any(e => eval_a(e));
		}
	}
	public static bool eval_a(gh_eval_j5 exp)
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

			return gh_eval_wc.a<SearchEngineSource>(v, r);
		}

		return true;
	}

	public static SearchEngineSource eval_a(this gh_eval_j1 exp)
	{
		{

			return eval_a(exp.b);
		}
	}

	public static SearchEngineSource eval_a<T>(this T[] items) where T : gh_eval_ju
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

	public static bool eval_a<T>(this System.Collections.Generic.IEnumerable<T> list) where T : gh_eval_ju
	{
		return list.eval_a(x => x.b == SearchOccurrence.Default || x.b == SearchOccurrence.Should || x.b == SearchOccurrence.Must);
	}

	public static bool eval_a<T>(this System.Collections.Generic.IEnumerable<T> list, Func<T, bool> func) where T : gh_eval_ju
	{
		if (list != null)
		{

			return list.Any(func);
		}

		return false;
	}


	public static bool eval_a(this gh_eval_j0 exp)
	{
		return exp.eval_s().Any(x => ((IEnumerable<gh_eval_j5>)x.b.b).eval_a<gh_eval_j5>());
	}

	public static bool eval_a(this gh_eval_j0 exp, System.Func<gh_eval_j5, bool> call)
	{
		return exp.eval_s().Any(x => x.b.b.eval_a(call));
	}
	public static bool eval_b(this gh_eval_j2 exp)
	{
		return ((IEnumerable<gh_eval_j6>)exp.Items).eval_a();
	}

	public static bool eval_a(this gh_eval_j2 exp)
	{
		return exp.eval_a(KeywordMatchOptions.UltraQuery);
	}

	public static bool eval_a(this gh_eval_j2 exp, KeywordMatchOptions search_mode)
	{
		if (exp.Items != null && exp.Items.Length > 0)
		{

			return exp.Items.Any(x => x.SearchMode == search_mode || x.SearchMode.HasFlag(search_mode));
		}

		return false;
	}

	public static bool eval_a(this IEnumerable<gh_eval_j7> items, KeywordMatchOptions search_mode)
	{
		return items.Any(x => x.SearchMode == search_mode || x.SearchMode.HasFlag(search_mode));
	}
	public static string eval_a(this IEnumerable<gh_eval_j7> resource)
	{
		return string.Join(' ', resource.Select(v => v.Text));
	}

	public static string eval_a(this IEnumerable<gh_eval_j5> resource)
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
	public static IEnumerable<gh_eval_kd> eval_a(this IEnumerable<gh_eval_ju> exp)
	{
		return exp.Where(v => v is gh_eval_kd).Cast<gh_eval_kd>();
	}

	public static FileSearchClauses eval_a(ICollection<gh_eval_kd> expressions)
	{
		ClauseSet and = null;
		ClauseSet should = null;
		ClauseSet not = null;
		gh_eval_kd[] setBooleanClauses = expressions.Where(v => v.eval_f || v.eval_h).ToArray();
		gh_eval_kd[] setBool2Clauses = expressions.Where(v => v.eval_g || v.eval_h).ToArray();
		gh_eval_kd[] setMustNotBooleanClauses = expressions.Where(v => v.eval_i).ToArray();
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
	public static ClauseSet eval_b(IEnumerable<gh_eval_kd> items)
	{
		var lb = items.ToLookup(c => c.eval_s.s);
		var rq = eval_a(lb[SearchOccurrence.Default].Concat(lb[SearchOccurrence.Should])).ToArray();
		SearchClause[] c = eval_a(lb[SearchOccurrence.Must]).ToArray();
		SearchClause[] n = eval_a(lb[SearchOccurrence.Not]).ToArray();
		return new ClauseSet(new SearchClauseList(rq), new SearchClauseList(c), new SearchClauseList(n));
	}

	internal static IEnumerable<SearchClause> eval_a(IEnumerable<gh_eval_kd> expressions)
	{
		foreach (gh_eval_kd item in expressions)
		{

			yield return new SearchClause(item.r, item.eval_z, item.s, item.eval_u, item.eval_t, item.eval_w, item.eval_q);
		}

		yield break;
	}
}
