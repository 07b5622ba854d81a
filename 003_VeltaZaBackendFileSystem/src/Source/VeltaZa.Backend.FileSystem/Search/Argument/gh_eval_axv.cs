using System;
using System.Linq;
using VeltaZa.Backend.FileSystem;

/// <summary>
/// The directory filters of a search (<see cref="gh_eval_axt"/>): a path passes when it is under no excluded directory
/// and, where directories are included, under one of them.
/// </summary>
internal class gh_eval_axv
{
	public gh_eval_axv(gh_eval_axt[] filters)
	{
		Filters = filters ?? Array.Empty<gh_eval_axt>();
	}

	public gh_eval_axt[] Filters { get; }

	public bool eval_a(string path)
	{
		bool Under(gh_eval_axt filter)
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
