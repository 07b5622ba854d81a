using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Priravio.Collections.Pagination;
using VeltaZa.Backend.FileSystem.Contracts;
using Collections.Pooled;
using VeltaZa.Backend.Backend.Adapter.DataSource.VolumeSource;

namespace VeltaZa.Backend.FileSystem;

[DebuggerDisplay("Volume={_drive.Name}")]
internal partial class gh_eval_a2f(gh_eval_azw _service) : IDisposable
{
    private bool _Started;

    private readonly gh_eval_azw _service = _service;
    private readonly DriveInfo _drive = _service.c;
    private readonly VolumeInfo _entry = _service.eval_d;

    public gh_eval_azw eval_a => _service;

    public async ValueTask<PaginatedResult<gh_eval_jn<gh_eval_a17>>> eval_c(
        gh_eval_aut query,
        gh_eval_azt callback)
    {
        return await SearchAsync(query, callback);
    }

    private static gh_eval_kb Normalize(gh_eval_kb query)
    {
        return new gh_eval_kb(Normalize(query.eval_ai()), query);
    }

    private static gh_eval_lp Normalize(gh_eval_lp filter)
    {
        var key = filter.eval_d();
        var terms = filter.eval_c()
            ?.Select(term => new gh_eval_lo(term.a, gh_eval_a2n.eval_a(in term.b, true)))
            .ToArray();
        return new gh_eval_lp(key, terms);
    }

    private int GetDegreeOfParallelism(int count)
    {
        var chunks = count > 200000 ? count / 200000 : 1;
        if (chunks > Environment.ProcessorCount)
            return Environment.ProcessorCount;
        return chunks;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static string eval_b(VolumeInfo entry)
    {
        return "NTFS_" + VolumeHelper.eval_b(entry.Name);
    }

    public void Dispose()
    {
        _GhDispose(true);
    }

    //source: https://learn.microsoft.com/en-us/dotnet/standard/design-guidelines/dispose-pattern
    protected virtual void _GhDispose(bool disposing)
    {
        if (!disposing) return;
        //do not dispose multiple times
        if (_Started)
            return;
        if (Volatile.Read(in _Started))
            return;
        Volatile.Write(ref _Started, true);
    }
}

internal ref struct gh_eval_a2g
{
    public readonly gh_eval_iq a;
    public readonly ReadOnlySpan<char> eval_b;
    public readonly bool eval_c;

    public gh_eval_a2g(gh_eval_iq _store, ReadOnlySpan<char> pattern, bool reverse)
    {
        eval_c = reverse;
        a = _store;
        eval_b = pattern;
    }
}
