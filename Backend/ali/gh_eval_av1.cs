/*
 * Resolves a nullable gh_eval_ho from the filter name through gh_eval_ho.a.
 */
namespace ali
{
    using VeltaZa.Backend.Search.Contracts.FileSearch;

    internal class gh_eval_av1
    {
        public static gh_eval_ho? a(gh_eval_oo query, System.String filterName)
        {
            return gh_eval_ho.a(filterName);
        }
    }
}
