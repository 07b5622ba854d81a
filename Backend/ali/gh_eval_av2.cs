/*
 * Holds a gh_eval_av5 and routes query calls to static gh_eval_av3 methods, keeping the TQuery
 * type in the result.
 */
namespace ali
{
    using VeltaZa.Backend.Search.Contracts.FileSearch;

    internal class gh_eval_av2
    {
        private readonly gh_eval_av5 anf;

        public gh_eval_av2(gh_eval_av5 provider)
        {
            this.anf = provider;
        }

        public gh_eval_hp<TQuery> a<TQuery>(TQuery query, gh_eval_av9 context, System.String filterName = null) where TQuery : gh_eval_oo
            => gh_eval_av3.a(query, context, filterName);

        /// <summary>
        /// Unlike the overload above, this one passes the held provider instead of a filter name.
        /// </summary>
        public System.Threading.Tasks.Task<gh_eval_hp<TQuery>> eval_a<TQuery>(TQuery query, gh_eval_av9 context) where TQuery : gh_eval_oo
            => gh_eval_av3.eval_a(query, context, this.anf);
    }
}
