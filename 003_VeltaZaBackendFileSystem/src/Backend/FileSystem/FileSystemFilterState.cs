using System.Collections.Immutable;

/// <summary>
/// The state of the filter rule store <see cref="gh_eval_a3d"/> (<c>gh_eval_a3b</c>): the ignore rules of tz_FileSystemIgnore.
/// </summary>
internal class FileSystemFilterState
{
    public ImmutableArray<gh_eval_a2w> Rules { get; set; } = ImmutableArray<gh_eval_a2w>.Empty;

    public ImmutableArray<gh_eval_a2w> eval_d() => Rules;
}
