using System;
using System.Linq;
using VeltaZa.Backend.FileSystem;

/// <summary>
/// The directory filters of a search (<see cref="SearchDirectoryFilter"/>): a path passes when it is under no excluded directory
/// and, where directories are included, under one of them.
/// </summary>
internal class SearchDirectoryFilters
{
	public SearchDirectoryFilters(SearchDirectoryFilter[] filters)
	{
		Filters = filters ?? Array.Empty<SearchDirectoryFilter>();
	}

	public SearchDirectoryFilter[] Filters { get; }

	public bool Passes(string path)
	{
		bool Under(SearchDirectoryFilter filter)
		{
			var dir = filter.Directory.TrimEnd('\\', '/');
			return path.StartsWith(dir, StringComparison.OrdinalIgnoreCase)
				&& (dir.Length == 0 || path.Length == dir.Length || path[dir.Length] == '\\' || path[dir.Length] == '/');
		}
		if (Filters.Any(f => f.FilterType == FilterFlags.Exclude && Under(f)))
			return false;
		var included = Filters.Where(f => f.FilterType == FilterFlags.Include).ToArray();
		return included.Length == 0 || included.Any(Under);
	}
}
