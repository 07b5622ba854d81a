/*
 * Pairs optional skip and truncate int thresholds, both null until set.
 */
using System.Diagnostics;

namespace VeltaZa.Backend;

[DebuggerDisplay("SkipGreaterThan = {SkipGreaterThan}, TruncateGreaterThan = {TruncateGreaterThan}")]
internal class SkipTruncateRange
{
    public int? TruncateGreaterThan { get; set; }

    public int? SkipGreaterThan { get; set; }
}
