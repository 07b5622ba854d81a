/*
 * Wraps one volume's USN index and exposes a name search that awaits SearchAsync. Query filters
 * are rebuilt with each term's text passed through VolumeNameNormalizer. A worker count is derived
 * from the item count, and disposal only sets a flag so repeat calls return early. LineMatchQuery
 * bundles a line pattern, a character span and a fuzzy flag.
 */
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
using VeltaZa.Backend.FileSystem.Services;

namespace VeltaZa.Backend.FileSystem;

[DebuggerDisplay("Volume={_drive.Name}")]
internal partial class VolumeIndexAccessor(UsnIndex _service) : IDisposable
{
    /// <summary>
    /// Set to true by the first disposal, and checked to skip any later disposal.
    /// </summary>
    private bool _Started;

    private readonly UsnIndex _service = _service;
    private readonly DriveInfo _drive = _service.Drive;
    private readonly VolumeInfo _entry = _service.Volume;

    public UsnIndex Index => _service;

    public async ValueTask<PaginatedResult<ScoredHit<UsnRecordListItem>>> SearchByNameAsync(
        VolumeNameSearchRequest query,
        VolumeSearchScope callback)
    {
        return await SearchAsync(query, callback);
    }

    /// <summary>
    /// Keeps the rest of the query and swaps in the normalized filter.
    /// </summary>
    private static gh_eval_kb Normalize(gh_eval_kb query)
    {
        return new gh_eval_kb(Normalize(query.GetFilter()), query);
    }

    private static gh_eval_lp Normalize(gh_eval_lp filter)
    {
        var key = filter.GetKey();
        // A null term list stays null through the ?. chain, and each term keeps its kind.
        var terms = filter.GetTerms()
            ?.Select(term => new gh_eval_lo(term.Kind, VolumeNameNormalizer.Normalize(in term.Text, true)))
            .ToArray();
        return new gh_eval_lp(key, terms);
    }

    private int GetDegreeOfParallelism(int count)
    {
        // One chunk per whole 200000 items, capped at the core count: 450000 gives 2, 100000 gives
        // 1, and 5000000 on 8 cores gives 8.
        var chunks = count > 200000 ? count / 200000 : 1;
        if (chunks > Environment.ProcessorCount)
            return Environment.ProcessorCount;
        return chunks;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static string GetFileName(VolumeInfo entry)
    {
        return "NTFS_" + VolumeHelper.GetDriveId(entry.Name);
    }

    public void Dispose()
    {
        _GhDispose(true);
    }

    //source: https://learn.microsoft.com/en-us/dotnet/standard/design-guidelines/dispose-pattern
    protected virtual void _GhDispose(bool disposing)
    {
        // Only the Dispose path, where disposing is true, goes on.
        if (!disposing) return;
        //do not dispose multiple times
        if (_Started)
            return;
        if (Volatile.Read(in _Started))
            return;
        Volatile.Write(ref _Started, true);
    }
}

/// <summary>
/// A ref struct because it holds a ReadOnlySpan, so it lives only on the stack.
/// </summary>
internal ref struct LineMatchQuery
{
    public readonly LinePattern LinePattern;
    public readonly ReadOnlySpan<char> Pattern;
    public readonly bool AllowFuzzy;

    public LineMatchQuery(LinePattern _store, ReadOnlySpan<char> pattern, bool reverse)
    {
        // The reverse argument is what gets stored as AllowFuzzy.
        AllowFuzzy = reverse;
        LinePattern = _store;
        Pattern = pattern;
    }
}
