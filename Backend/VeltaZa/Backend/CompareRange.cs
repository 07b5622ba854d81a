/*
 * Holds two optional long bounds, each left null when unset.
 */
using System.Diagnostics;

namespace VeltaZa.Backend;

[DebuggerDisplay("GreaterThan = {GreaterThan}, LessThan = {LessThan}")]
internal class CompareRange
{
    public long? GreaterThan { get; set; }

    public long? LessThan { get; set; }
}
