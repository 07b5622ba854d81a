/*
 * Runs file-index lookups. Each overload turns a gh_eval_hp query into a built gh_eval_k8 through
 * the builder given to the constructor, then hands it to the inherited search members. The
 * analyzer-based overloads all lead to the four-argument eval_a, which runs the built query
 * against eval_cm(). The keyed overload passes the built query and the context's analyzer to
 * eval_h.
 */
using System;
using System.Runtime.CompilerServices;
using Lucene.Net.Analysis;
using Microsoft.Extensions.Logging;

namespace VeltaZa.Backend.FileSystem;

class FileIndexReader : gh_eval_ki<string, gh_eval_oo>
{
    readonly gh_eval_auw<gh_eval_oo> queryBuilder;

    [NonSerialized]
    string displayName;

    public FileIndexReader(
            gh_eval_pa             context,
            gh_eval_auw<gh_eval_oo> builder,
            gh_eval_ku          indexProvider,
            gh_eval_bhz<gh_eval_ow> listeners,
            ILogger             logger)
        :base(context, builder, indexProvider, listeners, logger) 
    {
        // The same builder also goes to the base constructor; this copy is what BuildQuery uses.
        this.queryBuilder = builder;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool eval_b(
            gh_eval_hp<gh_eval_oo>  query,
            gh_eval_ja              options,
            gh_eval_ko              extra = null)
    {
        // Uses the analyzer from eval_cl() when the caller supplies none.
        return this.eval_a(query, this.eval_cl(), options, extra);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool eval_a(
            gh_eval_hp<gh_eval_oo> query,
            gh_eval_ja             options,
            gh_eval_kn          searchContext)
    {
        // The search context supplies both the analyzer (eval_b) and the extra argument (eval_a).
        return this.eval_a(query, searchContext.eval_b, options, searchContext.eval_a);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool eval_a(
            gh_eval_hp<gh_eval_oo>  query,
            Analyzer                analyzer,
            gh_eval_ja              options,
            gh_eval_ko              extra = null)
    {
        // Throws ObjectDisposedException when eval_t is set, before any query is built.
        if (this.eval_t)
        {
            throw new ObjectDisposedException(this.GetType().FullName);
        }
        gh_eval_k8 builtQuery = this.BuildQuery(query, options, extra);
        return this.eval_cm().eval_d(builtQuery, analyzer);
    }

    private gh_eval_k8 BuildQuery(
            gh_eval_hp<gh_eval_oo>  query,
            gh_eval_ja              options,
            gh_eval_ko              extra)
    {
        gh_eval_k8 builtQuery;
        builtQuery = this.queryBuilder.eval_mo(query, options, extra);
        return builtQuery;
    }

    public bool eval_a(
            string  key,
            gh_eval_hp<gh_eval_oo>  query,
            gh_eval_ja              options,
            gh_eval_kn           searchContext)
    {
        gh_eval_k8 builtQuery = this.BuildQuery(query, options, searchContext.eval_a);
        return this.eval_h(key, builtQuery, searchContext.eval_b);
    }
}
