using VeltaZa.Backend.FileSystem;

/// <summary>
/// A directory filter of a search: the directory and whether hits under it are kept (Include) or dropped (Exclude).
/// </summary>
internal class SearchDirectoryFilter
{
	public string Directory { get; set; }

	public FilterFlags FilterType { get; set; }
}
