using System;
using System.Text.Json.Serialization;
using VeltaZa.QueryLanguage.VeltaZa;

namespace VeltaZa.FileSystem.SearchEngine.Query;

/// <summary>
/// JsonStringEnumConverter writes member names, so renaming a member changes the JSON.
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
[VeltaZaQueryLanguageEnum]
[Flags]
[VeltaZaQueryLanguageSearchSource("SearchTreeDynamicSearchEngineSources")]
enum SearchJudgering
{
	/// <summary>
	/// Implicitly 0, the empty flag set, so HasFlag(Default) is always true.
	/// </summary>
	Default,

	/// <summary>
	/// 简易匹配
	/// </summary>
	/// <remarks>
	/// 简易匹配将不会经过分词器
	/// </remarks>
	Simple = 16,

	/// <summary>
	/// 词汇匹配
	/// </summary>
	Lexical = 32,

	/// <summary>
	/// 语义匹配
	/// </summary>
	Semantic = 1024
}
