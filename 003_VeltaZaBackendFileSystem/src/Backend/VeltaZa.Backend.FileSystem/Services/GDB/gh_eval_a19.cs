namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// What a read of a volume index (<see cref="gh_eval_a18"/>) covers: the range of record numbers (all when unset).
/// </summary>
internal class gh_eval_a19
{
    private gh_eval_a2e _range;

    public gh_eval_a2e eval_b() => _range;

    public void eval_b(gh_eval_a2e range) => _range = range;
}
