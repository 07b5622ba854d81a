/// <summary>
/// Builds relative paths under "Source" joined with a forward slash, e.g. Combine("a.cs") gives
/// "Source/a.cs".
/// </summary>
internal static class SourcePaths
{
	public const string Root = "Source";

	public static string Combine(string name)
	{
		return "Source/" + name;
	}
}
