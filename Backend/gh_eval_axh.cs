/// <summary>
/// Where an item record (ValuePairItem) comes from.
/// </summary>
internal class gh_eval_axh
{
}
