/*
 * Rewrites a search query when the options enable it and the query matches a pattern: each match
 * of the gh_eval_oj.atj regex becomes three spaces. The method also reports an offset next to the
 * result.
 */
using System.Text.RegularExpressions;

namespace VeltaZa.Backend.Searching.Domain
{
    internal class SearchQueryPreprocessor
    {
        public static string Preprocess(string query, out int offset)
        {
            return Preprocess(query, gh_eval_h6.eval_b, null, out offset);
        }

        public static string Preprocess(string query, gh_eval_h6 options, out int offset)
        {
            return Preprocess(query, options, null, out offset);
        }

        public static string Preprocess(string query, gh_eval_h6 options, gh_eval_iu context, out int offset)
        {
            bool enabled = options.eval_k();
            Regex regex = gh_eval_oj.atj;
            bool matched = enabled && gh_eval_oj.eval_e(query);
            string result;
            if (!(enabled & matched))
            {
                result = query;
            }
            else
            {
                result = regex.Replace(query, "   ");
            }

            // The offset is 3 after a replacement and 0 otherwise, plus any value from the
            // context. For example, a replaced query with a context value of 2 gives 5, and a null
            // context adds 0.
            int baseOffset = matched ? 3 : 0;
            int? extraOffset = context?.eval_d()?.eval_d();
            offset = baseOffset + extraOffset.GetValueOrDefault();
            return result;
        }
    }

}
