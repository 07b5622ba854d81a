/// <summary>
/// Declares an internal class with no members, so its instances hold no state.
/// </summary>
internal class gh_eval_aa9
{
}
