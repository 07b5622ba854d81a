/*
 * Query match modes exposed to the query language; each nonzero member is a distinct power of two.
 */
using VeltaZa.QueryLanguage.VeltaZa;

namespace VeltaZa.FileSystem.SearchEngine.Query;

[VeltaZaQueryLanguageEnum]
enum QueryMatchOptions
{
	Default = 0,

	FullMatch = 128,

	CaseMatch = 256,

	Regex = 2048,

	UltraQuery = 8192,

	PathHierarchy = 32768,

	Semantic = 131072
}
