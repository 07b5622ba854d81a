/*
 * Builds queries over gh_eval_a3x change records, filtering by a path prefix that s derives from
 * the given path, and optionally by status. Results are sorted by Id. The static overload reads
 * the gh_eval_a3u rows linked to one change through a session. Disposal only sets the aos flag,
 * which the guard method checks.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using Collections.Pooled;
using VeltaZa.Core.Files;
using VeltaZa.Core.Lucene.Documents;
using VeltaZa.Backend.Search.Files;

namespace VeltaZa.Backend.FileSystem;

using System.Threading;
using Microsoft.Extensions.Options;

internal partial class gh_eval_awi : IDisposable
{
    static gh_eval_awi()
    {
        // Built once for every instance: it keeps changes whose Status is None, Prepared or
        // PendingRetry.
        aor = x => x.Status == gh_eval_a38.None || x.Status == gh_eval_a38.Prepared || x.Status == gh_eval_a38.PendingRetry;
    }

    public IQueryable<gh_eval_a3x> eval_a(IQueryable<gh_eval_a3x> changes, string path)
    {
        var prefix = s.eval_bc(path);
        // Narrows the caller's existing query instead of starting from aoa.
        return changes.Where(change => change.Path.StartsWith(prefix));
    }

    public IOrderedQueryable<gh_eval_a3x> eval_a(Expression<Func<gh_eval_a3x, bool>> predicate)
    {
        return aoa.rv(predicate).OrderBy(x => x.Id);
    }

    public IOrderedQueryable<gh_eval_a3x> eval_a(string path)
    {
        var prefix = s.eval_be(path);
        // Applies prefix, then status filter, then Id order.
        return aoa.rv(x => x.Path.StartsWith(prefix)).Where(aor).OrderBy(x => x.Id);
    }

    public static IQueryable<gh_eval_a3u> eval_a(gh_eval_bkg session, gh_eval_a3x change)
    {
        return session.uf<gh_eval_a3u>().Where(x => x.ChangeId == change.Id);
    }

    public void Dispose() => eval_a(disposing: true);

    #region IDisposable
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void eval_a()
    {
        // Throws after disposal has set aos.
        if (aos) throw new ObjectDisposedException(GetType().FullName);
    }

    private void eval_a(bool disposing)
    {
        // A call with disposing false changes nothing.
        if (!disposing) return;
        if (aos) return;
        // Sets the flag once; a repeated Dispose returns early.
        if (!Volatile.Read(in aos))
        {
            Volatile.Write(ref aos, true);
        }
    }
    #endregion
}
