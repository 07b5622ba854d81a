using System.Linq;

/// <summary>
/// The conditions of a search (the controller's gh_eval_apn): a search needs at least one condition that includes files.
/// </summary>
internal class gh_eval_apn
{
    public static bool eval_b(gh_eval_arb argument, bool requireIncluded)
    {
        var items = argument.Query?.QueryTextGroup?.Items;
        return !requireIncluded || items != null && items.Any(item => !string.IsNullOrWhiteSpace(item?.Text));
    }
}
