/*
 * Builds a case-insensitive, compiled Regex from a pattern by turning * and ? into regex
 * wildcards.
 */
using System.Text.RegularExpressions;

namespace VeltaZa.QueryLanguage;

internal class RegexReplacement
{
	public static Regex CreateRegex(string Pattern)
	{
		return new Regex(DetectionRegex.Create(Pattern).Replace("*", ".*").Replace("?", ".{1}"), RegexOptions.IgnoreCase | RegexOptions.Compiled);
	}
}
