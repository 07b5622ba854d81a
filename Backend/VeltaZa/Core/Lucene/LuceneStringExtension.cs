/*
 * Helpers for query text and ANTLR tokens: Check delegates to
 * gh_eval_agc.ContainsDirectorySeparator, and TryGetTildeNumber parses a number written after a
 * tilde.
 */
using Antlr4.Runtime;
using VeltaZa.QueryLanguage;

namespace VeltaZa.Core.Lucene
{
	static class LuceneStringExtension
	{
		public static bool Check(string text)
		{
			return gh_eval_agc.ContainsDirectorySeparator(text);
		}

		public static bool TryGetTildeNumber(this IToken token, out int number)
		{
			return TryGetTildeNumber(token.Text, out number);
		}

		public static bool TryGetTildeNumber(string text, out int number)
		{
			// For example, "~2" gives 2 and true, while "~", "~x" and "3" give 0 and false; "~-3"
			// parses to -3.
			if (text.StartsWith('~') && text.Length > 1)
			{
				string digits = text.Substring(1);
				if (int.TryParse(digits, out number))
				{
					return true;
				}
			}

			number = 0;
			return false;
		}
	}
}
