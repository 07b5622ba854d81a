/*
 * Contract for looking up an IIndex by its name.
 */
using VeltaZa.Backend.FileSystem;

namespace VeltaZa.FileSystem.SearchEngine.Index;

/// <summary>
/// 索引提供者
/// </summary>
interface IIndexProvider
{
	IIndex GetIndex(string indexName);
}
