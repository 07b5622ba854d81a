/// <summary>
/// The ignore rule of the Windows recycle bins (<c>gh_eval_a2u</c>), one of the platform's rules <c>gh_eval_a3a</c> seeds.
/// </summary>
internal class RecycleBinFilter
{
    public static readonly RecycleBinFilter eval_a = new();

    public gh_eval_a2w eval_b => new gh_eval_a2w { Expression = "$RECYCLE.BIN", FilterType = "Name" };
}
