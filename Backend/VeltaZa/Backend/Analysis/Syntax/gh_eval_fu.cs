/*
 * Turns condition strings into a compiled string-to-bool predicate: each is rewritten by
 * gh_eval_agl.eval_c, joined into one lambda over p1, and evaluated with Roslyn scripting.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Microsoft.CodeAnalysis.CSharp.Scripting;

namespace VeltaZa.Backend.Analysis.Syntax
{
    internal class PredicateScriptBuilder
    {
        public static async Task<Func<string, bool>> BuildPredicateAsync(string[] conditions, gh_eval_ft combination)
        {
            var script = new StringBuilder();
            script.Append("p1 => ");
            string separator;
            // Any value other than gh_eval_ft.b selects ||.
            if (combination == gh_eval_ft.b)
            {
                separator = "&&";
            }
            else
            {
                separator = "||";
            }

            // An empty array leaves only "p1 => ", which does not compile, so EvaluateAsync
            // throws.
            script.Append(string.Join(separator, conditions.Select(condition => gh_eval_agl.eval_c(condition))));

            return await CSharpScript.EvaluateAsync<Func<string, bool>>(script.ToString());
        }
    }
}
