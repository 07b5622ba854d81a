using Antlr4.Runtime;
namespace LiteNoSql;
internal static class SegmentWordTokenExtensions
{
	public static bool eval_a(this IToken token, in SegmentWord range)
	{
		return TokenExtensions.Covers(token, in range.eval_a, in range.eval_b);
	}
}
