/*
 * Lexes a query string once and keeps the resulting tokens in several forms: the raw token list, a
 * lookup of tokens by type, and an array of QueryToken items tied to the source text mappings. The
 * constructor does all the work. It builds the input from the source's formatted text, falling
 * back to the raw text, then wires the two ANTLR error listeners and fills the token stream
 * eagerly. The remaining members only read the state this produces, except for one lazily built
 * cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Antlr4.Runtime;
namespace VeltaZa.QueryLanguage;
internal class ParsedQuery : IDisposable
{
	private readonly AntlrInputStream inputStream;

	private readonly gh_eval_agv lexer;

	private readonly CommonTokenStream tokenStream;

	private readonly gh_eval_agx parser;

	private readonly SyntaxErrorTrackingListener<int> lexerErrors;

	private readonly SyntaxErrorTrackingListener<IToken> parserErrors;

	private readonly string queryText;

	private readonly QuerySource source;

	private readonly IList<IToken> tokens;

	private readonly QueryToken[] items;

	/// <summary>
	/// Lazily built cache for GetItemsWithoutLast; null until that method is first called.
	/// </summary>
	private QueryToken[] itemsWithoutLast;

	private readonly ILookup<int, IToken> tokensByType;

	private readonly List<string> messages;

	private readonly EvaluationFlag settings;

	private readonly bool isSpecialQuery;

	private readonly bool hasToken25;

	private readonly bool hasToken24;

	private readonly bool hasToken17Or18;

	public List<string> Messages
	{
		get
		{
			return messages;
		}
	}

	public EvaluationFlag Settings
	{
		get
		{
			return settings;
		}
	}

	public ILookup<int, IToken> TokensByType
	{
		get
		{
			return tokensByType;
		}
	}

	public ParsedQuery(string query)
	{
		messages = new List<string>();
		EvaluationFlag obj = new EvaluationFlag();
		obj.Value = true;
		settings = obj;
		// The rooted-path check runs on the original query, not on the formatted text that gets
		// lexed.
		bool e = FilePathHelper.IsRootedPath(query);
		queryText = query;
		source = new QuerySource(query);
		// Token offsets refer to this string, so when formatted text exists, CreateItem has to
		// translate positions through the source mappings.
		AntlrInputStream antlrInputStream = new AntlrInputStream(source.GetFormattedText() ?? source.GetText());
		gh_eval_agv queryLexer = new gh_eval_agv(antlrInputStream);
		CommonTokenStream commonTokenStream = new CommonTokenStream(queryLexer);
		gh_eval_agx queryParser = new gh_eval_agx(commonTokenStream);
		SyntaxErrorTrackingListener<int> lexerErrorListener = new SyntaxErrorTrackingListener<int>();
		SyntaxErrorTrackingListener<IToken> parserErrorListener = new SyntaxErrorTrackingListener<IToken>();
		queryLexer.AddErrorListener(lexerErrorListener);
		queryParser.AddErrorListener(parserErrorListener);
		inputStream = antlrInputStream;
		lexer = queryLexer;
		tokenStream = commonTokenStream;
		parser = queryParser;
		lexerErrors = lexerErrorListener;
		parserErrors = parserErrorListener;
		// Fill pulls every token from the lexer up front, ending with EOF, so all later reads see
		// a complete list.
		commonTokenStream.Fill();
		tokens = commonTokenStream.GetTokens();
		items = tokens.Select(CreateItem).Where((QueryToken a) => a != null).ToArray();
		ILookup<int, IToken> lookup = tokens.ToLookup((IToken x) => x.Type);
		tokensByType = lookup;
		// ToLookup returns an empty sequence for a missing key, so these checks are simply false
		// when that type never occurs.
		hasToken17Or18 = lookup[17].Any() || lookup[18].Any();
		hasToken25 = lookup[25].Any();
		hasToken24 = lookup[24].Any();
		isSpecialQuery = e;
	}

	/// <summary>
	/// Returns null, and the token is then dropped from items, when mappings exist but none covers
	/// the token's span or the mapping has no text. EOF, or any token when there are no mappings at
	/// all, is kept with a null range.
	/// </summary>
	private QueryToken CreateItem(IToken token)
	{
		if (TokenExtensions.IsEof(token) || !source.HasMappings())
		{
			return new QueryToken(token, null);
		}
		int startIndex = token.StartIndex;
		int stopIndex = token.StopIndex;
		TokenReplacement range = source.FindMapping(in startIndex, in stopIndex);
		if (range == null || range.Text == null)
		{
			return null;
		}
		return new QueryToken(token, range);
	}

	/// <summary>
	/// True only for the token at index 1 that is one character long, is a volume separator, and
	/// starts at the first token's stop offset, where that first token is drive-rooted.
	/// </summary>
	private bool IsAdjacentToFirstToken(IToken token)
	{
		if (token.TokenIndex != 1)
		{
			return false;
		}
		if (token.StartIndex != token.StopIndex)
		{
			return false;
		}
		if (!FilePathHelper.IsVolumeSeparator(token.Text))
		{
			return false;
		}
		IToken first = tokens[0];
		if (token.StartIndex != first.StopIndex)
		{
			return false;
		}
		return FilePathHelper.IsDriveRooted(first.Text);
	}

	public bool IsValid
	{
		get
		{
			// Either listener recording an error makes the query invalid.
			if (lexerErrors.FoundAtLeastOneSyntaxError)
			{
				return false;
			}
			return !parserErrors.FoundAtLeastOneSyntaxError;
		}
	}

	public bool IsSpecialQuery
	{
		get
		{
			return isSpecialQuery;
		}
	}

	public bool HasToken25
	{
		get
		{
			return hasToken25;
		}
	}

	public bool HasToken24
	{
		get
		{
			return hasToken24;
		}
	}

	public bool HasToken17Or18
	{
		get
		{
			return hasToken17Or18;
		}
	}

	public string Text
	{
		get
		{
			return queryText;
		}
	}

	public QuerySource Source
	{
		get
		{
			return source;
		}
	}

	public IList<IToken> GetTokens()
	{
		return tokens;
	}

	public IEnumerable<QueryToken> GetItemsInTypeRange()
	{
		// Inclusive range: only types 23, 24 and 25 pass.
		return items.Where((QueryToken item) => item.Type >= 23 && item.Type <= 25);
	}

	public QueryToken[] GetItems()
	{
		return items;
	}

	/// <summary>
	/// CreateItem never drops EOF, and Fill puts EOF last, so the item removed here is the EOF
	/// item.
	/// </summary>
	public QueryToken[] GetItemsWithoutLast()
	{
		QueryToken[] obj = itemsWithoutLast;
		if (obj == null)
		{
			QueryToken[] array = (itemsWithoutLast = items.Take(items.Length - 1).ToArray());
			obj = array;
		}
		return obj;
	}

	public IEnumerable<IToken> GetTokensOfType(int type)
	{
		return tokensByType[type];
	}

	public override string ToString()
	{
		return queryText;
	}

	public void Dispose()
	{
	}
}
