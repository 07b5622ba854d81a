/*
 * Contract for objects that supply the Lucene fields for an index document.
 */
using System.Collections.Generic;
using Lucene.Net.Index;

namespace VeltaZa.FileSystem.SearchEngine.Index;

/// <summary>
/// 表示可索引的内容
/// </summary>
interface IIndexableObject
{
	IEnumerable<IIndexableField> GetFields();
}
