/*
 * Converts a wildcard pattern into a case-insensitive, compiled regular expression.
 */
using System;
using System.Text.RegularExpressions;

using Priravio.Core;


namespace VeltaZa.QueryLanguage
{
	internal class WildcardPattern
	{
		[NonSerialized] private string note;

		public static Regex ToRegex(string pattern)
		{
			// After escaping, each * becomes any run of characters and each ? becomes exactly one
			// character. The pattern has no anchors, so it can match anywhere inside the input.
			return new Regex(ScriptHelper.Escape(pattern).Replace("*", ".*").Replace("?", ".{1}"),
				RegexOptions.IgnoreCase | RegexOptions.Compiled);
		}
	}
}
