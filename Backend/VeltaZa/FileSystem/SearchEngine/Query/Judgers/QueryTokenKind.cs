namespace VeltaZa.FileSystem.SearchEngine.Query.Judgers;

/// <summary>
/// Starts at 1, so default(QueryTokenKind) is 0 and matches neither member.
/// </summary>
enum QueryTokenKind
{
	/// <summary>
	/// 包括
	/// </summary>
	Include = 1,

	/// <summary>
	/// 排除
	/// </summary>
	Exclude = 2
}
