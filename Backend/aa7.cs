/// <summary>
/// String keys naming HTTP parameter sources: query string, body, or any.
/// </summary>
internal class HttpParameterSources
{
	public const string QueryString = "HttpQueryString";

	public const string Body = "HttpBody";

	public const string Any = "*";
}
