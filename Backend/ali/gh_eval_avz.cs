/*
 * eval_m8 hands a three-argument eval_b the context, eval_g as a per-entry function and the
 * two-argument eval_b as an async per-entry producer. That producer computes eval_b(entry) and
 * forwards it with the entry and context.
 */
using System.ComponentModel.DataAnnotations;

namespace ali
{
    using VeltaZa.Backend.Indexing.Contracts;

    internal partial class gh_eval_avz : gh_eval_av5, bv.gh_eval_bgr
    {
        private async System.Threading.Tasks.Task<string> eval_b(gh_eval_axi entry, gh_eval_av9 context)
        {
            return await this.eval_b(entry, context, eval_b(entry));
        }

        private async System.Threading.Tasks.Task<string> eval_np(gh_eval_axi entry, gh_eval_av9 context)
        {
            // The cast throws InvalidCastException when eval_f returns anything other than a
            // FileInfo.
            return await this.eval_b(entry, context, eval_c((System.IO.FileInfo)entry.eval_f()));
        }

        public async System.Threading.Tasks.Task<string> eval_m8(gh_eval_av9 context)
        {
            return await this.eval_b(
                context,
                new System.Func<gh_eval_axi, string>(eval_g),
                new System.Func<gh_eval_axi, gh_eval_av9, System.Threading.Tasks.Task<string>>(this.eval_b));
        }
    }
}
