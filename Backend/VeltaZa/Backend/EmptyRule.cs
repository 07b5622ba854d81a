/*
 * A rule whose evaluation always produces no results.
 */
using System.Collections.Generic;

namespace VeltaZa.Backend
{
    /// <summary>
    /// 不产生任何结果的规则。
    /// </summary>
    internal class EmptyRule : RuleBase<RuleTarget>
    {
        public EmptyRule(RuleContext<RuleTarget> context) : base(context)
        {
        }

        public override IEnumerable<RuleResult<RuleTarget>> Evaluate()
        {
            // Using yield break makes this an iterator, so callers get an empty sequence rather
            // than null.
            yield break;
        }
    }
}
