using System.Text.Json.Serialization;
using VeltaZa.FileSystem.SearchEngine.Query.Judgers;
using VeltaZa.QueryLanguage.VeltaZa;

namespace VeltaZa.FileSystem.SearchEngine.Query;

/// <summary>
/// Values are powers of two but there is no Flags attribute, so combined values print as bare
/// numbers.
/// </summary>
[VeltaZaQueryLanguageEnum]
enum PhraseMatching
{
	/// <summary>
	/// 最小相同字符匹配
	/// </summary>
	Default = 0,

	/// <summary>
	/// 必须匹配
	/// </summary>
	Must = 64,

	/// <summary>
	/// 应当匹配
	/// </summary>
	Should = 8,

	Not = 256
}
