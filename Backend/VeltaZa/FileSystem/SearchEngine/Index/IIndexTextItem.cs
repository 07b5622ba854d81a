namespace VeltaZa.FileSystem.SearchEngine.Index;

/// <summary>
/// Extends IIndexItem, so every text item also exposes Metadata.
/// </summary>
interface IIndexTextItem : IIndexItem
{
	/// <summary>
	/// 内容列表
	/// </summary>
	string Content { get; }
}
