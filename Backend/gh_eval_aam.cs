/// <summary>
/// A marker interface of services (predictor pools, searchers, source states): no member of it is called anywhere.
/// </summary>
internal interface gh_eval_aam
{
}
