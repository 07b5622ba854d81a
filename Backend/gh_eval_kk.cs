/*
 * Builds Lucene.Net 4.8 queries from search text, grouped clauses and weighted word lists, then
 * runs them as paginated searches. Text queries go through a multi-field classic parser or a
 * tokenizer-based overload, while grouped clauses become nested boolean queries in which empty
 * groups are replaced by a term query that matches no document. Word lists produce phrase queries
 * whose slop comes from character gaps and text length, boosted term queries, and boosted query
 * strings. Paging collects skip+take hits, then returns only the page, reporting the collector and
 * page to an optional listener. BuildGroupedQuery briefly changes the caller's parser operator and
 * restores it afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Lucene.Net.Analysis;
using Lucene.Net.Analysis.Core;
using Lucene.Net.Index;
using Lucene.Net.Queries.Mlt;
using Lucene.Net.QueryParsers.Classic;
using Lucene.Net.QueryParsers.ComplexPhrase;
using Lucene.Net.Search;
using Lucene.Net.Util;
using Priravio.Collections.Pagination;

// ReSharper disable once CheckNamespace
internal static class gh_eval_kk
{
	/// <summary>
	/// Lucene version passed to every parser and analyzer created here.
	/// </summary>
	public const LuceneVersion alk = LuceneVersion.LUCENE_48;

	/// <summary>
	/// Together with NoMatchText this forms the term of the query that replaces empty boolean
	/// groups, so a group still contributes a clause but matches nothing unless documents carry
	/// this exact term.
	/// </summary>
	private const string NoMatchField = "__VeltaZaNoMatch";
	private const string NoMatchText = "__VeltaZaNoMatch";

	/// <summary>
	/// Assigned once in the static constructor.
	/// </summary>
	private static readonly gh_eval_h6 DefaultSettings;

	public const bool eval_e = true;

	// use content of string
	public static Query eval_a(string fieldName, string text, IndexReader reader, Analyzer analyzer)
	{
		var mlt = new MoreLikeThis(reader);
		mlt.Analyzer = analyzer;
		// The reader is disposed when the method returns, after Like has consumed the text.
		using var input = new StringReader(text);
		return mlt.Like(input, fieldName);
	}

	// more conditions
	public static Query eval_a(string[] fieldNames, int docNum, IndexReader reader, Analyzer analyzer)
	{
		var mlt = new MoreLikeThis(reader);
		mlt.Analyzer = analyzer;
		mlt.FieldNames = fieldNames;
		// Uses terms of an indexed document, by its document number, across the given fields
		// instead of free text.
		return mlt.Like(docNum);
	}

	public static Query eval_a(string queryString, gh_eval_lh parameter, gh_eval_km tokenizer)
	{
		// A null or empty field list throws ArgumentNullException whose parameter name is
		// "IndexFields".
		var fields = parameter.eval_u();
		if (fields is null || fields.Length == 0)
		{
			throw new ArgumentNullException($@"IndexFields");
		}

		// SimpleAnalyzer splits on non-letters and lowercases, so the same terms are parsed in
		// every field.
		var analyzer = new SimpleAnalyzer(alk);
		var option = parameter.eval_p();
		var queryParser = new MultiFieldQueryParser(alk, fields.Select(x => x.a).ToArray(), analyzer);
		// When the option flag is set, parsing goes through the tokenizer-based overload with the
		// same parser.
		if (option.eval_p())
		{
			return eval_a(tokenizer, queryString, queryParser);
		}

		return queryParser.Parse(queryString);
	}

	public static Query a(MultiFieldQueryParser queryParser, string queryString)
	{
		return queryParser.Parse(queryString);
	}

	public static BooleanQuery eval_a(gh_eval_lh parameter, gh_eval_k6 builder)
	{
		var booleanQuery = new BooleanQuery();
		var option = parameter.eval_p();
		// Each organized entry becomes its own sub-query, and each sub-query is added to the outer
		// query as SHOULD.
		var organizedWords = option.eval_u().eval_s();
		for (var i = 0; i < organizedWords.Length; i++)
		{
			var words = organizedWords[i].b;
			var groupQuery = new BooleanQuery();
			var mustCount = 0;
			var shouldCount = 0;
			foreach (var clause in words.b)
			{
				var query = builder.a(clause, words, parameter);
				if (query == null)
				{
					throw new InvalidOperationException($"Could not parse '{clause.r}'(${clause.GetType().FullName}) to LexicalQuery");
				}

				// A boolean query with no clauses at any depth is replaced by the no-match term so
				// it cannot match everything or nothing unpredictably.
				if (eval_a(query))
				{
					query = eval_a();
				}

				// Unknown occur values fall back to SHOULD instead of throwing, unlike the
				// extension method below.
				var occur = clause.s switch
				{
					gh_eval_j8.Should => Occur.SHOULD,
					gh_eval_j8.Must => Occur.MUST,
					gh_eval_j8.Not => Occur.MUST_NOT,
					_ => Occur.SHOULD
				};

				if (occur == Occur.MUST)
				{
					mustCount++;
				}

				if (occur == Occur.SHOULD)
				{
					shouldCount++;
				}

				groupQuery.Add(query, occur);
			}

			// With no MUST clause, at least one SHOULD must match; NOT-only groups (shouldCount 0)
			// keep the default of zero.
			if (mustCount == 0 && shouldCount > 0)
			{
				groupQuery.MinimumNumberShouldMatch = 1;
			}

			booleanQuery.Add(groupQuery, Occur.SHOULD);
		}

		// Every outer clause is added as SHOULD, so this sets 1 whenever at least one group exists
		// and 0 for no groups.
		booleanQuery.MinimumNumberShouldMatch = booleanQuery.Clauses.Count > 0 && !booleanQuery.Clauses.Any(x => x.Occur == Occur.MUST) ? 1 : 0;

		return booleanQuery;
	}

	public static Query eval_a()
	{
		return new TermQuery(new Term(NoMatchField, NoMatchText));
	}

	/// <summary>
	/// Recursive: true for a boolean query with no clauses or with only such clauses; any
	/// non-boolean query yields false, e.g. a boolean holding an empty boolean is true, one holding
	/// a TermQuery is false.
	/// </summary>
	public static bool eval_a(Query query)
	{
		if (!(query is BooleanQuery booleanQuery))
		{
			return false;
		}

		if (booleanQuery.Clauses.Count == 0)
		{
			return true;
		}

		return booleanQuery.Clauses.All(x => eval_a(x.Query));
	}

	public static RegexpQuery eval_a(string fieldName, gh_eval_j5 clause)
	{
		var c = clause.r;

		// Delegates with the clause's raw text.
		return eval_a(fieldName, c);
	}

	/// <summary>
	/// Default occur values are counted as SHOULD, matching the mapping below.
	/// </summary>
	private static int CountShouldClauses(IEnumerable<gh_eval_j5> clauses) =>
		clauses.Count(x => x.s == default(gh_eval_j8) || x.s == gh_eval_j8.Should);

	public static Occur eval_a(this gh_eval_j8 occur)
	{
		switch (occur)
		{
			// Default and Should are distinct members, since C# rejects duplicate case labels;
			// both map to SHOULD.
			case default(gh_eval_j8):
			case gh_eval_j8.Should:
				return Occur.SHOULD;
			case gh_eval_j8.Must:
				return Occur.MUST;
			case gh_eval_j8.Not:
				return Occur.MUST_NOT;
			default:
				throw new ArgumentOutOfRangeException(nameof(occur), occur, null);
		}
	}

	// operand*
	private static void AddWildcardQueries(gh_eval_km tokenizer, gh_eval_fy tokens, IEnumerable<gh_eval_lc> fields, BooleanQuery booleanQuery)
	{
		// The loop stops at the first token without '*' or '?', so later wildcard tokens are
		// ignored; each wildcard token adds one MUST query per field.
		foreach (var token in tokens.eval_n().eval_k(24))
		{
			var text = token.Text;
			List<string> list;
			if (text.Contains('*'))
			{
				list = SplitWildcardText(tokenizer, text, '*');
			}
			else if (text.Contains('?'))
			{
				list = SplitWildcardText(tokenizer, text, '?');
			}
			else
			{
				list = null;
			}

			if (list is null || list.Count == 0)
			{
				break;
			}

			// A fresh analyzer per token, disposed after all fields are parsed.
			using (var analyzer = new gh_eval_mb())
			{
				foreach (var field in fields)
				{
					var queryParser = new ComplexPhraseQueryParser(alk, field.a, analyzer);
					// Split pieces after the first begin with the wildcard, which the parser
					// rejects unless leading wildcards are allowed.
					queryParser.AllowLeadingWildcard = true;
					var query = queryParser.Parse(string.Join(" ", list));
					booleanQuery.Add(query, Occur.MUST);
				}
			}
		}
	}

	/// <summary>
	/// Splits at each wildcard run, tokenizing every piece and joining its words with spaces.
	/// Example "ab*cd": position 2 gives "ab*" (no prefix for the first piece), index moves to 3,
	/// no more wildcards, rest "cd" gives "*cd", result ["ab*", "*cd"]. "a**b" gives ["a**", "*b"],
	/// and "ab*" returns ["ab*"] with no rest.
	/// </summary>
	private static List<string> SplitWildcardText(gh_eval_km tokenizer, string text, char wildcard = '*')
	{
		var result = new List<string>();
		var count = 0;
		var index = 0;
		int position;

		while (index < text.Length && (position = text.IndexOf(wildcard, index)) > -1)
		{
			var str = text.Substring(index, position - index);
			index = position;
			var repeat = 1;
			while (text.Length > position + repeat && text[position + repeat] == wildcard)
			{
				repeat++;
				// index ends on the last wildcard of the run; the increment below moves past it.
				index++;
			}

			// Every piece after the first is prefixed with one wildcard; the suffix repeats the
			// whole run.
			var prefix = count > 0 ? wildcard.ToString() : "";
			var suffix = new string(wildcard, repeat);
			var words = gh_eval_f1.eval_b(str, tokenizer);
			if (words is null || words.Count <= 0)
			{
				result.Add(prefix + str + suffix);
			}
			else
			{
				result.Add(prefix + string.Join(" ", words.Select(x => x.c)) + suffix);
			}

			index++;
			count++;
		}

		if (index >= text.Length)
		{
			return result;
		}

		var rest = text.Substring(index);
		var restWords = gh_eval_f1.eval_b(rest, tokenizer);
		if (restWords is null || restWords.Count <= 0)
		{
			result.Add($"{wildcard}{rest}");
		}
		else
		{
			result.Add($"{wildcard}{string.Join(" ", restWords.Select(x => x.c))}");
		}

		return result;
	}

	private static void AddPhraseQueries(gh_eval_km tokenizer, gh_eval_fy tokens, IEnumerable<gh_eval_lc> fields, BooleanQuery booleanQuery)
	{
		// Adds one MUST phrase query per field and phrase, so every phrase must match in every
		// field.
		var phrases = gh_eval_f1.eval_d(tokens.eval_n()).ToArray();
		foreach (var field in fields)
		{
			foreach (var phrase in phrases)
			{
				var query = new PhraseQuery();
				var words = gh_eval_f1.eval_b(phrase.c, tokenizer);
				if (words is null || words.Count <= 0)
				{
					// If the tokenizer yields nothing, the whole phrase text is one exact term
					// with slop 0; otherwise the phrase's own slop is used.
					query.Add(new Term(field.a, phrase.c));
					query.Slop = 0;
				}
				else
				{
					foreach (var word in words)
					{
						query.Add(new Term(field.a, word.c));
					}

					query.Slop = phrase.b;
				}

				booleanQuery.Add(query, Occur.MUST);
			}
		}
	}

	private static void AddAllianceQuery(gh_eval_km tokenizer, gh_eval_fy tokens, gh_eval_lc[] fields, BooleanQuery booleanQuery)
	{
		var alliance = gh_eval_f1.eval_a(tokens.eval_n(), true).ToArray();
		// Only fields passing gh_eval_wc.a against gh_eval_ld.a get a query; all words go into one
		// slop-1 phrase, in order.
		foreach (var field in fields.Where(x => gh_eval_wc.a(x.eval_b, gh_eval_ld.a)))
		{
			var query = new PhraseQuery();
			query.Slop = 1;
			foreach (var word in alliance)
			{
				var words = gh_eval_f1.eval_b(word, tokenizer);
				if (words is null || words.Count <= 0)
				{
					query.Add(new Term(field.a, word));
				}
				else
				{
					foreach (var word1 in words)
					{
						query.Add(new Term(field.a, word1.c));
					}
				}
			}

			booleanQuery.Add(query, Occur.MUST);
		}
	}

	private static Query BuildGroupedQuery(string queryText, gh_eval_lc field, gh_eval_h8[] words, gh_eval_lh parameter, QueryParser queryParser)
	{
		var groups = new List<List<gh_eval_h8>>(1);
		var group = new List<gh_eval_h8>();
		groups.Add(group);

		// A new group starts whenever a word's eval_a differs from the previous word's eval_b,
		// splitting the words into contiguous runs.
		for (var i = 0; i < words.Length; i++)
		{
			var word = words[i];
			if (i != 0 && words[i - 1].eval_b != word.eval_a)
			{
				group = new List<gh_eval_h8>();
				groups.Add(group);
			}

			group.Add(word);
		}

		// One run becomes a single slop phrase at half boost; several runs become SHOULD phrases
		// under one half-boosted boolean.
		if (groups.Count == 1)
		{
			var phraseQuery = BuildSlopPhraseQuery(field.a, words, queryText);
			phraseQuery.Boost = 0.5f;
			return phraseQuery;
		}

		var x = new BooleanQuery();
		foreach (var words2 in groups)
		{
			x.Add(BuildSlopPhraseQuery(field.a, words2, queryText), Occur.SHOULD);
		}

		// Above four words, boosted term queries and a parsed AND query over the weighted text are
		// added as further SHOULD clauses.
		if (words.Length > 4)
		{
			foreach (var termQuery in eval_b(field.a, words, true))
			{
				x.Add(termQuery, Occur.SHOULD);
			}

			// An in parameter of type IList needs a variable of exactly that type, hence this
			// local.
			IList<gh_eval_h8> list = words;
			var text = eval_a(in list, parameter).ToString();
			// The parser belongs to the caller, so its operator is restored after the AND parse.
			var originalOperator = queryParser.DefaultOperator;
			queryParser.DefaultOperator = Operator.AND;
			x.Add(eval_a(field, text, queryParser), Occur.SHOULD);
			queryParser.DefaultOperator = originalOperator;
		}

		x.Boost = 0.5f;
		return x;
	}

	private static PhraseQuery BuildSlopPhraseQuery(string fieldName, IList<gh_eval_h8> words, string queryText)
	{
		var query = eval_a(fieldName, words, queryText);
		var count = words.Count;
		if (gh_eval_a4.eval_a(words))
		{
			// Overwrites the slop computed by eval_a. Example with 5 words: 1 when
			// gh_eval_a4.eval_a holds, otherwise 2.
			query.Slop = count <= 6 ? 1 : count <= 10 ? 2 : 3;
		}
		else
		{
			query.Slop = count <= 4 ? 1 : count <= 10 ? 2 : 3;
		}

		return query;
	}

	public static PhraseQuery eval_a(string fieldName, IList<gh_eval_h8> words, string queryText)
	{
		var query = new PhraseQuery();
		var num = 0;

		// num accumulates the length of words starting with whitespace (skipped) plus position
		// gaps between neighbouring words.
		for (var num2 = 0; num2 < words.Count; num2++)
		{
			var iterator = words[num2];
			if (char.IsWhiteSpace(iterator.c[0]))
			{
				num += iterator.c.Length;
				continue;
			}

			if (num2 > 0 && iterator.eval_a != words[num2 - 1].eval_b)
			{
				// The gap is measured from the previous word even when that word was skipped as
				// whitespace.
				num += iterator.eval_a - words[num2 - 1].eval_b;
			}

			query.Add(new Term(fieldName, iterator.c.ToLowerInvariant()));
		}

		var length = queryText.Length - num;
		var extra = length switch
		{
			<= 4 => 0,
			<= 6 => 1,
			<= 8 => 2,
			<= 10 => 3,
			<= 14 => 4,
			<= 16 => 5,
			<= 20 => 6,
			_ => 8
		};
		// Example: 12-character text with contiguous non-whitespace words gives num 0, length 12,
		// extra 4, slop 5.
		var slop = 1 + num + extra;

		// num is negative when words overlap, so the slop is clamped at zero.
		query.Slop = slop < 0 ? 0 : slop;
		return query;
	}

	public static int eval_a(IList<gh_eval_h8> words, string queryText)
	{
		if (words.Count <= 1)
		{
			return 1;
		}

		var option = new gh_eval_ib();
		option.eval_b(VeltaZa.SearchEngine.WordTokenMergeType.RemoveAllDuplicate);
		// Duplicates are removed; a null merge result falls back to the original words.
		var merged = gh_eval_id.eval_a(words, option) ?? words;
		if (merged.Count <= 1)
		{
			return 1;
		}

		var keywordCount = merged.Count(x => gh_eval_id.eval_a(x.eval_g));
		if (keywordCount <= 1)
		{
			return 1;
		}

		var weakCount = merged.Count(x => gh_eval_id.eval_e(x.eval_g));
		if (weakCount >= keywordCount)
		{
			// Integer division can return 0 here, e.g. 2 keywords yield 0.
			return keywordCount / 3;
		}

		var difference = keywordCount - weakCount;
		if (difference <= 4)
		{
			return difference - 1;
		}

		// Example: 6 keywords, 1 weak gives difference 5, (int)(5/1.5) = 3; an 8-character text
		// caps it at 8/4 = 2.
		var minimumNumberShouldMatch = (int)(difference / 1.5);
		if (minimumNumberShouldMatch < 1)
		{
			return 1;
		}

		var limit = eval_b(queryText);
		return minimumNumberShouldMatch <= limit ? minimumNumberShouldMatch : limit;
	}

	public static int eval_b(string queryText)
	{
		// A quarter of the text length, rounded down; short texts give 0.
		return queryText.Length / 4;
	}

	internal static BooleanQuery eval_a(IEnumerable<Query> queries, Occur occur)
	{
		var booleanQuery = new BooleanQuery();
		foreach (var query in queries)
		{
			booleanQuery.Add(query, occur);
		}

		return booleanQuery;
	}

	public static IEnumerable<TermQuery> eval_a(gh_eval_lc field, IList<gh_eval_h8> words, bool includeAll)
	{
		return eval_b(field.a, words, includeAll);
	}

	/// <summary>
	/// An iterator: nothing, including the call below, runs until the result is enumerated.
	/// </summary>
	public static IEnumerable<TermQuery> eval_b(string fieldName, IList<gh_eval_h8> words, bool includeAll)
	{
		gh_eval_id.eval_a(words);
		foreach (var (term, boost) in eval_a(fieldName, words, includeAll))
		{
			var query = new TermQuery(term);
			query.Boost = boost;
			yield return query;
		}
	}

	public static IEnumerable<(Term, float)> eval_a(string fieldName, IList<gh_eval_h8> words, bool includeAll)
	{
		for (var i = gh_eval_id.eval_a(words); i < words.Count; i++)
		{
			var word = words[i];
			if (string.IsNullOrWhiteSpace(word.c))
			{
				continue;
			}

			// Words with no positive weight are yielded only when includeAll is set; blank words
			// never are.
			if (word.e > 0f || word.eval_d > 0f || includeAll)
			{
				yield return (new Term(fieldName, word.c.ToLowerInvariant()), eval_c(word));
			}
		}
	}

	/// <summary>
	/// Multi-character words get eval_d or 1. A single '的' gets 0.1, otherwise eval_d if positive,
	/// else 0.25 when e is not positive, else e capped at 1 (e 0.4 gives 0.4, e 2 gives 1).
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static float eval_c(gh_eval_h8 word)
	{
		if (word.c.Length != 1)
		{
			return word.eval_d > 0f ? word.eval_d : 1f;
		}

		if (word.c[0] == '的')
		{
			return 0.1f;
		}

		if (word.eval_d > 0f)
		{
			return word.eval_d;
		}

		if (!(word.e > 0f))
		{
			return 0.25f;
		}

		return word.e > 1f ? 1f : word.e;
	}

	internal static gh_eval_wv eval_a(in IList<gh_eval_h8> words, gh_eval_lh parameter)
	{
		return eval_a(in words, parameter.eval_v());
	}

	internal static gh_eval_wv eval_a(in IList<gh_eval_h8> words, bool includeAll)
	{
		// Emits "word^N.0 " for weighted words, N from (int)3^weight passed through
		// gh_eval_wi.eval_a. Example: e 2 gives 3^2 = 9; with the eval_e flag, weight 2/1.5 gives
		// 3^1.33, truncated to 4.
		var builder = new gh_eval_wv(words.Count * 5);
		for (var i = gh_eval_id.eval_a(words); i < words.Count; i++)
		{
			var word = words[i];
			if (word.e > 0f)
			{
				var weight = word.e;
				if ((word.eval_h & gh_eval_h7.eval_e) != 0)
				{
					weight /= 1.5f;
				}

				builder.eval_f(FormatWord(word));
				builder.eval_e('^');
				builder.eval_f(gh_eval_wi.eval_a((int)Math.Pow(3d, weight)));
				builder.eval_f(".0 ");
			}
			else if (includeAll)
			{
				builder.eval_f(FormatWord(word));
				builder.eval_e(' ');
			}
		}

		return builder;
	}

	private static string FormatWord(gh_eval_h8 word)
	{
		// Words whose eval_g passes gh_eval_wc.a against gh_eval_ic.eval_g are escaped for the
		// query parser; others are emitted raw.
		return gh_eval_wc.a(word.eval_g, gh_eval_ic.eval_g) ? eval_a(word.c) : word.c;
	}

	private static gh_eval_ld GetFieldKind(gh_eval_h8 word)
	{
		// Flags are checked in a fixed order and the first set flag decides the kind.
		if ((word.eval_g & gh_eval_ic.eval_j) != 0)
		{
			return gh_eval_ld.eval_b;
		}

		if ((word.eval_g & gh_eval_ic.eval_k) != 0)
		{
			return gh_eval_ld.eval_c;
		}

		if ((word.eval_g & gh_eval_ic.eval_b) != 0)
		{
			return gh_eval_ld.a;
		}

		if ((word.eval_g & gh_eval_ic.eval_m) != 0)
		{
			return gh_eval_ld.a;
		}

		if ((word.eval_g & gh_eval_ic.eval_l) != 0)
		{
			return gh_eval_ld.eval_c;
		}

		if (word.c.Length != 1)
		{
			return gh_eval_ld.a;
		}

		var character = word.c[0];
		// A single character accepted by gh_eval_agc.eval_b gets both kinds combined.
		return gh_eval_agc.eval_b(ref character) ? gh_eval_ld.a | gh_eval_ld.eval_c : gh_eval_ld.a;
	}

	private static bool IsKindB(gh_eval_lc field)
	{
		return (field.eval_b & gh_eval_ld.eval_b) != 0;
	}

	private static bool IsKindC(gh_eval_lc field)
	{
		return (field.eval_b & gh_eval_ld.eval_c) != 0;
	}

	public static Query eval_a(gh_eval_lc field, string queryString, QueryParser queryParser)
	{
		// Blank text throws; the field argument is not read.
		if (string.IsNullOrWhiteSpace(queryString))
		{
			throw new ArgumentNullException(nameof(queryString));
		}

		return queryParser.Parse(queryString);
	}

	public static Query eval_a(gh_eval_lc field, string queryString, Analyzer analyzer)
	{
		// Trims the text and parses with OR as the default operator.
		return eval_a(field.a, analyzer, Operator.OR)
			.Parse(queryString.Trim());
	}

	public static QueryParser eval_a(string fieldName, Analyzer analyzer, Operator defaultOperator = Operator.OR)
	{
		var queryParser = new QueryParser(alk, fieldName, analyzer);
		queryParser.DefaultOperator = defaultOperator;
		return queryParser;
	}

	// scoring or sorting
	internal static ITopDocsCollector eval_a(int count, Sort sort, IndexSearcher searcher)
	{
		// No sort means relevance ranking; otherwise field sorting with rewritten sort fields,
		// filled sort values and per-document scores, without max-score tracking, and without
		// assuming in-order scoring.
		if (sort is null)
		{
			return TopScoreDocCollector.Create(count, false);
		}

		return TopFieldCollector.Create(sort.Rewrite(searcher), count, false, true, true, false);
	}

	public static ITopDocsCollector eval_a(gh_eval_lk request, IndexSearcher searcher)
	{
		if (request.eval_d() is null)
		{
			throw new ArgumentNullException("Pagination");
		}

		var take = request.eval_d().TakeCount;
		// Collects enough hits to reach the end of the page, e.g. skip 20, take 10 gives 30.
		var count = request.eval_d().SkipCount + take;
		var sort = request.eval_f();
		var query = request.eval_h();
		var filter = request.eval_g();

		var x = eval_a(count, sort, searcher);
		searcher.Search(query, filter, x);
		return x;
	}

	public static PaginatedResult<gh_eval_lb> eval_a(gh_eval_lk request, IndexSearcher searcher, gh_eval_lm listener = null)
	{
		if (request.eval_d() is null)
		{
			throw new ArgumentNullException("Pagination");
		}

		var take = request.eval_d().TakeCount;
		var skip = request.eval_d().SkipCount;
		var count = skip + take;
		var collector = eval_a(request, searcher);
		if (listener != null)
		{
			// The listener sees the collector after the search and the page's hits after loading.
			listener.c9(collector);
		}

		if (collector is null || collector.TotalHits == 0)
		{
			// No hits returns null rather than an empty page.
			return null;
		}

		// GetTopDocs(skip, take) returns only the page, so scoreDocs.Length bounds the loop below.
		var scoreDocs = collector.GetTopDocs(skip, take).ScoreDocs;

		var items = new List<gh_eval_lb>(take);

		for (var i = 0; i < count && i < scoreDocs.Length; i++)
		{
			var doc = scoreDocs[i].Doc;

			// Loads the stored fields of each page hit.
			var document = searcher.Doc(doc);

			items.Add(new gh_eval_lb(doc, document, scoreDocs[i].Score));
		}

		if (listener != null)
		{
			listener.db(scoreDocs);
		}

		return new PaginatedResult<gh_eval_lb>(request.eval_d(), collector.TotalHits, items);
	}

	public static string eval_a(string text)
	{
		// Backslash-escapes classic query syntax characters so the text parses literally.
		return QueryParserBase.Escape(text);
	}

	static gh_eval_kk()
	{
		// Builds the default settings once, before first use of the class.
		var x = new gh_eval_h6();
		x.eval_p(false);
		x.eval_o(true);
		DefaultSettings = x;
	}
}
