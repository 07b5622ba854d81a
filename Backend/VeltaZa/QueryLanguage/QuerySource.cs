using System;
using System.Text;

namespace VeltaZa.QueryLanguage;

/// <summary>
/// The typed query text as the lexer reads it: full-width forms that an input method types
/// (（ ） ［ ］ ： ＋ － ＊ ？ ～ ＾, “ ” and the ideographic space) are read as their ASCII forms,
/// one character for one, so a token's range is the same in both texts.
/// </summary>
internal class QuerySource
{
	private readonly string text;

	private readonly string formattedText;

	public QuerySource(string text)
	{
		this.text = text;
		StringBuilder builder = null;
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			char replacement = GetReplacement(c);
			if (replacement == c)
			{
				builder?.Append(c);
				continue;
			}
			if (builder == null)
			{
				builder = new StringBuilder(text.Length);
				builder.Append(text, 0, i);
			}
			builder.Append(replacement);
		}
		formattedText = builder?.ToString();
	}

	/// <summary>The typed text.</summary>
	public string GetText()
	{
		return text;
	}

	/// <summary>The text with full-width forms replaced, or null when nothing was replaced.</summary>
	public string GetFormattedText()
	{
		return formattedText;
	}

	public bool HasMappings()
	{
		return formattedText != null;
	}

	/// <summary>The typed text of the range [start, stop] of the formatted text.</summary>
	public TokenReplacement FindMapping(in int start, in int stop)
	{
		if (start < 0 || stop < start || stop >= text.Length)
		{
			return null;
		}
		return new TokenReplacement(text.Substring(start, stop - start + 1), new Offset(start, stop));
	}

	private static char GetReplacement(char c)
	{
		switch (c)
		{
			case '\u3000':
				return ' ';
			case '“':
			case '”':
				return '"';
		}
		if (c >= '\uFF01' && c <= '\uFF5E')
		{
			return (char)(c - 0xFEE0);
		}
		return c;
	}
}
