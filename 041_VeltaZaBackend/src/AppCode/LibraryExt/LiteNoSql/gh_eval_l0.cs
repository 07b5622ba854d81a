using Antlr4.Runtime;
namespace LiteNoSql;
internal static class gh_eval_l0
{
	public static bool eval_a(this IToken token, in gh_eval_h8 range)
	{
		return gh_eval_agd.Covers(token, in range.eval_a, in range.eval_b);
	}
}
