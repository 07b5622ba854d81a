/*
 * Nested helper classes hold the state that callbacks over gh_eval_axl entries need. eval_g and
 * eval_h build a new gh_eval_a1a by passing the current one's two entry lists, an entry and a
 * per-entry update callback to gh_eval_avc.eval_a. eval_i matches entries by Id, and eval_j and
 * eval_k resolve a gh_eval_a1t from the context to run indexing for an entry.
 */
using System;
using System.Collections.Immutable;
using System.Threading.Tasks;

namespace VeltaZa.Backend.FileSystem;

internal partial class
    gh_eval_avc : gh_eval_bg4<gh_eval_a1a>, gh_eval_a0p, gh_eval_aam
{
    private sealed partial class eval_g
    {
        internal gh_eval_a1a eval_f(gh_eval_a1a current)
        {
            // The ??= caches the method-group delegate in eval_e, so later calls reuse the same
            // callback instead of creating a new one.
            ValueTuple<ImmutableArray<gh_eval_axl>, ImmutableArray<gh_eval_axl>> lists = gh_eval_avc.eval_a(
                current.eval_a(), current.eval_d(), this.eval_a, eval_e ??= eval_f);

            {
                // Item1 goes to the result through eval_a and Item2 through eval_d, matching the
                // order current.eval_a() and current.eval_d() were passed in.
                var next = current.eval_f();
                next.eval_a(lists.Item1);
                next.eval_d(lists.Item2);
                return next;
            }
        }

        internal void eval_f(gh_eval_axl entry)
        {
            entry.Status = eval_b;
            entry.StatusText = eval_c;

            // A null eval_d leaves the entry's existing RuntimeState in place, while Status and
            // StatusText are always overwritten.
            if (eval_d is not null)
                entry.RuntimeState = eval_d;
        }
    }

    private sealed class eval_h
    {
        public gh_eval_axl eval_a;

        public gh_eval_a01 eval_b;

        public Action<gh_eval_axl> eval_c;

        public eval_h()
        {
        }

        internal gh_eval_a1a eval_d(gh_eval_a1a current)
        {
            ValueTuple<ImmutableArray<gh_eval_axl>, ImmutableArray<gh_eval_axl>> lists = gh_eval_avc.eval_a(
                current.eval_a(), current.eval_d(), eval_a, eval_c ??= eval_d);

            {
                var next = current.eval_f();
                next.eval_a(lists.Item1);
                next.eval_d(lists.Item2);
                return next;
            }
        }

        /// <summary>
        /// Unlike eval_g's callback, this assigns RuntimeState unconditionally, so a null eval_b
        /// clears it.
        /// </summary>
        internal void eval_d(gh_eval_axl entry) => entry.RuntimeState = eval_b;
    }

    private sealed class eval_i
    {
        public gh_eval_axl eval_a;

        public eval_i()
        {
        }

        /// <summary>
        /// eval_a must be set before either predicate runs, or dereferencing its Id throws.
        /// </summary>
        internal bool eval_c(gh_eval_axl entry) => entry.Id == eval_a.Id;

        internal bool eval_b(gh_eval_axl entry) => entry.Id == eval_a.Id;
    }

    private sealed class eval_j
    {
        public bool ajm;

        public string eval_b;

        public gh_eval_axl eval_c;

        public eval_j()
        {
        }

        internal async Task<gh_eval_axe> eval_d(gh_eval_bet context)
        {
            gh_eval_a1t indexer = gh_eval_aba.eval_b<gh_eval_a1t>(context.eval_f());

            // On the first call, the prior result comes from eval_c itself and ajm is set. Later
            // calls look it up by the string eval_b instead.
            if (!ajm)
            {
                gh_eval_axe first = await indexer.eval_a(eval_c);
                ajm = true;
                return await indexer.eval_a(eval_c, first, context);
            }

            gh_eval_axe existing = await indexer.eval_a(eval_b, context);

            // A cancelled prior result stops the run with an exception that names the entry's
            // directory, rather than indexing on top of it.
            if (existing.Status == gh_eval_pe.Cancelled)
                throw new OperationCanceledException("indexing for '" + eval_c.Directory +
                                                     "' is cancelled");

            return await indexer.eval_a(eval_c, existing, context);
        }
    }

    private sealed class eval_k
    {
        public gh_eval_axg ajp;

        public gh_eval_axl eval_b;

        public eval_k()
        {
        }

        internal async Task<gh_eval_axe> eval_c(gh_eval_bet context)
        {
            gh_eval_a1t indexer = gh_eval_aba.eval_b<gh_eval_a1t>(context.eval_f());
            // The prior result is always looked up by ajp's Id and then passed along with eval_b.
            gh_eval_axe existing = await indexer.eval_a(ajp.Id, context);
            return await indexer.eval_a(eval_b, existing, context);
        }
    }

    private sealed partial class eval_l
    {
        public string ajs;

        public gh_eval_avc eval_b;

        public gh_eval_axl eval_c;

        public eval_l()
        {
        }
    }
}
