internal class HttpParameterSources
{
	public const string eval_a = "HttpQueryString";

	public const string eval_b = "HttpBody";

	public const string c = "*";
}
