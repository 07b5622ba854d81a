using System.Collections.Generic;
using System.Linq;
using PelreTor.Redux;

namespace gh_eval_a0x;

internal class gh_eval_a09 
{
    public static readonly gh_eval_bhc<gh_eval_a1a, IEnumerable<gh_eval_axl>> eval_a = 
        gh_eval_bhf.eval_a<gh_eval_a1a, IEnumerable<gh_eval_axl>>(
            static message => message.eval_a().Where(
                source => (int)source.IndexingOptions.AnalyzeLevel >= 128));
}
