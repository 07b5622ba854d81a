/*
 * Lets an ANTLR token test whether it covers a SegmentWord's Start-to-End span.
 */
using Antlr4.Runtime;
namespace LiteNoSql;
internal static class SegmentWordTokenExtensions
{
	public static bool Covers(this IToken token, in SegmentWord range)
	{
		return TokenExtensions.Covers(token, in range.Start, in range.End);
	}
}
