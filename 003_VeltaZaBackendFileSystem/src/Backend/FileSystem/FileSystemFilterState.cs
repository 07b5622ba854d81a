using System.Collections.Immutable;

/// <summary>
/// The state of the filter rule store <see cref="gh_eval_a3d"/> (<c>gh_eval_a3b</c>): the ignore rules of tz_FileSystemIgnore, loaded
/// at start by the state loader <c>gh_eval_a3a</c>.
/// </summary>
internal class FileSystemFilterState
{
    public ImmutableArray<gh_eval_a2w> Rules { get; set; } = ImmutableArray<gh_eval_a2w>.Empty;

    public ImmutableArray<gh_eval_a2w> eval_d() => Rules;

    public void eval_d(ImmutableArray<gh_eval_a2w> rules) => Rules = rules.IsDefault ? ImmutableArray<gh_eval_a2w>.Empty : rules;
}
