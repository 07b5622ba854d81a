using Lucene.Net.QueryParsers.Classic;
using VeltaZa.Backend.Search.Contracts.Models;

namespace VeltaZa.Backend.Engine;

using VeltaZa.Backend.Engine;

using System;
using System.Collections.Generic;
using System.Linq;


internal static class QueryClauseExtensions
{
	public static SearchFieldExpr CreateFieldExpr(QueryTextItem exp)
	{
		{

			return new SearchFieldExpr((ParsedQueryNode)exp);
		}
	}
	public static bool HasRequiredContentTerm(VeltaZa.Common.QueryLanguage.ParsedQuery exp)
	{
		{

			return exp.GetTerms().Any(e => IsRequiredContentTerm(e));
		}
	}
	public static bool HasRequiredContentTerm(ParsedQueryExpression exp)
	{
		{

			return exp.Conditions.Any(e => IsRequiredContentTerm(e));
		}
	}
	public static bool IsRequiredContentTerm(ParsedQueryTerm exp)
	{
		if (exp.Occurrence != SearchOccurrence.Must || !exp.SearchesContent)
		{

			return false;
		}

		if (exp.SearchesName || exp.SearchesFolder)
		{

			return false;
		}

		return !exp.SearchesFullPath;
	}
	public static bool Includes(this SearchEngineSource v, SearchEngineSource r)
	{
		if (v != SearchEngineSource.Default)
		{

			return EnumFlagHelper.a<SearchEngineSource>(v, r);
		}

		return true;
	}

	public static SearchEngineSource GetSearchEngineSource(this ParsedQueryExpression exp)
	{
		{

			return GetSearchEngineSource(exp.Terms);
		}
	}

	public static SearchEngineSource GetSearchEngineSource<T>(this T[] items) where T : ParsedQueryNode
	{
		SearchEngineSource ret = SearchEngineSource.Default;
		for (int i = 0; i < items.Length; i++)
		{

			AddSearchEngineSource(items[i].MatchOptions, ref ret);
		}

		return ret;
	}

	public static SearchEngineSource GetSearchEngineSource(this KeywordMatchOptions x)
	{
		SearchEngineSource ret = SearchEngineSource.Default;
		AddSearchEngineSource(x, ref ret);
		return ret;
	}
	public static SearchEngineSource AddSearchEngineSource(this KeywordMatchOptions x, ref SearchEngineSource ret)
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

	public static SearchEngineSource Combine(SearchEngineSource[] items)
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

	public static SearchEngineSource ParseSearchEngineSources(string[] items)
	{
		if (items == null || items.Length == 0)
		{

			return SearchEngineSource.Default;
		}

		return ParseAndCombine(items);
	}

	private static SearchEngineSource ParseAndCombine(string[] items)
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

	public static bool HasIncluded<T>(this System.Collections.Generic.IEnumerable<T> list) where T : ParsedQueryNode
	{
		return list.AnyMatch(x => x.Occur == SearchOccurrence.Default || x.Occur == SearchOccurrence.Should || x.Occur == SearchOccurrence.Must);
	}

	public static bool AnyMatch<T>(this System.Collections.Generic.IEnumerable<T> list, Func<T, bool> func) where T : ParsedQueryNode
	{
		if (list != null)
		{

			return list.Any(func);
		}

		return false;
	}


	public static bool HasIncluded(this VeltaZa.Common.QueryLanguage.ParsedQuery exp)
	{
		return exp.GetClauses().Any(x => ((IEnumerable<ParsedQueryTerm>)x.Value.Terms).HasIncluded<ParsedQueryTerm>());
	}

	public static bool AnyTerm(this VeltaZa.Common.QueryLanguage.ParsedQuery exp, System.Func<ParsedQueryTerm, bool> call)
	{
		return exp.GetClauses().Any(x => x.Value.Terms.AnyMatch(call));
	}
	public static bool HasIncluded(this QueryKeywordGroup exp)
	{
		return ((IEnumerable<QueryTextGroupItem>)exp.Items).HasIncluded();
	}

	public static bool HasUltraQuery(this QueryKeywordGroup exp)
	{
		return exp.HasSearchMode(KeywordMatchOptions.UltraQuery);
	}

	public static bool HasSearchMode(this QueryKeywordGroup exp, KeywordMatchOptions search_mode)
	{
		if (exp.Items != null && exp.Items.Length > 0)
		{

			return exp.Items.Any(x => x.SearchMode == search_mode || x.SearchMode.HasFlag(search_mode));
		}

		return false;
	}

	public static bool HasSearchMode(this IEnumerable<QueryTextItem> items, KeywordMatchOptions search_mode)
	{
		return items.Any(x => x.SearchMode == search_mode || x.SearchMode.HasFlag(search_mode));
	}
	public static string JoinTexts(this IEnumerable<QueryTextItem> resource)
	{
		return string.Join(' ', resource.Select(v => v.Text));
	}

	public static string JoinTexts(this IEnumerable<ParsedQueryTerm> resource)
	{
		return string.Join(' ', resource.Select(v => v.Text));
	}



	public static bool IsOptional(this SearchOccurrence ks)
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

	public static bool IsMustOrNot(this SearchOccurrence ks)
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



	public static bool IsMust(this SearchOccurrence ks)
	{
		return ks == SearchOccurrence.Must;
	}

	public static bool IsIncluded(this SearchOccurrence ks)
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

	public static bool IsNot(this SearchOccurrence ks)
	{
		return ks == SearchOccurrence.Not;
	}
	public static IEnumerable<ParsedQueryCondition> GetConditions(this IEnumerable<ParsedQueryNode> exp)
	{
		return exp.Where(v => v is ParsedQueryCondition).Cast<ParsedQueryCondition>();
	}

	public static FileSearchClauses CompileClauses(ICollection<ParsedQueryCondition> expressions)
	{
		ClauseSet and = null;
		ClauseSet should = null;
		ClauseSet not = null;
		ParsedQueryCondition[] setBooleanClauses = expressions.Where(v => v.SearchesName || v.SearchesFullPath).ToArray();
		ParsedQueryCondition[] setBool2Clauses = expressions.Where(v => v.SearchesFolder || v.SearchesFullPath).ToArray();
		ParsedQueryCondition[] setMustNotBooleanClauses = expressions.Where(v => v.SearchesContent).ToArray();
		if (setBooleanClauses.Length != 0)
		{

			and = CreateClauseSet(setBooleanClauses);
		}

		if (setBool2Clauses.Length != 0)
		{

			should = CreateClauseSet(setBool2Clauses);
		}

		if (setMustNotBooleanClauses.Length != 0)
		{

			not = CreateClauseSet(setMustNotBooleanClauses);
		}

		return new FileSearchClauses(and, should, not);
	}
	public static ClauseSet CreateClauseSet(IEnumerable<ParsedQueryCondition> items)
	{
		var lb = items.ToLookup(c => c.Term.Occurrence);
		var rq = ToSearchClauses(lb[SearchOccurrence.Default].Concat(lb[SearchOccurrence.Should])).ToArray();
		SearchClause[] c = ToSearchClauses(lb[SearchOccurrence.Must]).ToArray();
		SearchClause[] n = ToSearchClauses(lb[SearchOccurrence.Not]).ToArray();
		return new ClauseSet(new SearchClauseList(rq), new SearchClauseList(c), new SearchClauseList(n));
	}

	internal static IEnumerable<SearchClause> ToSearchClauses(IEnumerable<ParsedQueryCondition> expressions)
	{
		foreach (ParsedQueryCondition item in expressions)
		{

			yield return new SearchClause(item.Text, item.Words, item.Occurrence, item.IsQuoted, item.MatchWhole, item.Pattern, item.SearchMode);
		}

		yield break;
	}
}
