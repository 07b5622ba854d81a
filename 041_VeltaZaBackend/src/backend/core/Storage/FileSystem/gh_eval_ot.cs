using System.Collections.Generic;

namespace VeltaZa.FileSystem
{
    internal class gh_eval_ot : gh_eval_bie<gh_eval_ow>
    {
        public override IEnumerable<gh_eval_bhj<gh_eval_ow>> eval_dp()
        {
            yield break;
        }
    }
}
