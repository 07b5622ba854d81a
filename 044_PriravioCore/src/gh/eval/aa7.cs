internal class gh_eval_aa7
{
	public const string eval_a = "HttpQueryString";

	public const string eval_b = "HttpBody";

	public const string c = "*";
}
