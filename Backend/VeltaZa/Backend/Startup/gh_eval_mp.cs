/*
 * A module that first runs the base eval_nz step and then calls eval_e on the same context.
 */
using Priravio.Configuration;
using System;

namespace VeltaZa.Backend.Startup
{
    [gh_eval_xw(new Type[] { typeof(gh_eval_a6y) })]
    class BackendStartupModule : gh_eval_bl8
    {
        public override void eval_nz(gh_eval_bmc context)
        {
            base.eval_nz(context);
            context.eval_e();
        }
    }
}
