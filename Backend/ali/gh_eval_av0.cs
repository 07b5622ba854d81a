/*
 * Wraps a gh_eval_avz and forwards calls to it, adding guards and a settable string override.
 * eval_m7 and eval_na both end in eval_m6, which answers false for a null or empty extension
 * before asking the inner object. eval_m8 returns the stored override when it is non-empty.
 * Otherwise it defers to the inner object's eval_m8. eval_m5 and eval_d pass straight through.
 */
namespace ali
{
    using VeltaZa.Backend.Indexing.Contracts;

    internal class gh_eval_av0 : gh_eval_av5, bv.gh_eval_bgr
    {
        private readonly gh_eval_avz eval_a;
        private System.String? eval_b;

        public gh_eval_av0(gh_eval_avz inner)
        {
            this.eval_a = inner;
        }

        public System.Boolean eval_m7(System.IO.FileInfo file)
        {
            System.String extension = file.Extension;
            // If the extension is null, control falls to eval_na, whose own empty check also
            // yields false.
            if (extension != null && this.eval_m6(extension))
                return true;
            return this.eval_na(file);
        }

        public System.Collections.Generic.HashSet<System.String> eval_m5() => this.eval_a.eval_m5();

        public System.Boolean eval_d(System.String value) => this.eval_a.eval_b(value);

        public System.Boolean eval_m6(System.String extension)
        {
            // The guard keeps empty extensions from reaching the inner lookup.
            if (System.String.IsNullOrEmpty(extension))
                return false;
            return this.eval_a.eval_m6(extension);
        }

        public System.Boolean eval_na(System.IO.FileInfo file)
        {
            if (System.String.IsNullOrEmpty(file.Extension))
                return false;
            return this.eval_m6(file.Extension);
        }

        public System.String? eval_c() => this.eval_b;
        public void eval_c(System.String? value) => this.eval_b = value;

        public System.Threading.Tasks.Task<System.String> eval_m8(gh_eval_av9 context)
        {
            // An empty string counts as unset, so eval_c("") restores delegation to the inner
            // object.
            if (!System.String.IsNullOrEmpty(this.eval_c()))
                return System.Threading.Tasks.Task.FromResult(this.eval_c());
            return this.eval_a.eval_m8(context);
        }

        public System.Threading.Tasks.Task<System.IO.TextReader> eval_m9(gh_eval_av9 context) => throw new System.NotImplementedException();

        public System.Threading.Tasks.Task eval_bn(gh_eval_abb document)
        {
            return System.Threading.Tasks.Task.CompletedTask;
        }
    }
}
