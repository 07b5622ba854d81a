/*
 * Holds one integer constant, eval_a, set to 200000.
 */
namespace VeltaZa.QueryLanguage
{
    internal class gh_eval_ca
    {
        public const int eval_a = 200000;
    }
}
