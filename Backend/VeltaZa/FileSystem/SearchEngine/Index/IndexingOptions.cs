using System;

namespace VeltaZa.FileSystem.SearchEngine.Index;

/// <summary>
/// The bits 2, 16 and 128 combine, so Name | FullText is 18.
/// </summary>
[Flags]
enum IndexingOptions
{
	/// <summary>
	/// 无任何索引
	/// </summary>
	None = 0,

	/// <summary>
	/// 名称关键字
	/// </summary>
	Name = 2,

	/// <summary>
	/// 整个理索引
	/// </summary>
	FullText = 16,

	/// <summary>
	/// 深度索引。这将每个文件的每个字词进行索引
	/// </summary>
	Deep = 128
}
