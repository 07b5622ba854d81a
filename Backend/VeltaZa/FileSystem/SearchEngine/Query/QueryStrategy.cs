namespace VeltaZa.FileSystem.SearchEngine.Query;

/// <summary>
/// 查询策略
/// </summary>
enum QueryStrategy
{
	/// <summary>
	/// 按标记词汇搜索
	/// </summary>
	ByTerm,

	/// <summary>
	/// 全匹配
	/// </summary>
	FullMatch,

	/// <summary>
	/// 数目更多优先
	/// </summary>
	ByScoreMax,

	/// <summary>
	/// 数目最多优先
	/// </summary>
	ByScoreMin,

	/// <summary>
	/// Members without explicit values continue the count from ByScoreMin, so ByPathDepthMax is 4;
	/// inserting a member earlier shifts all of them.
	/// </summary>
	ByPathDepthMax,
	ByPathDepthMin,
	ByModifiedTime
}
