/*
 * Holds one optional int threshold, null when not set.
 */
namespace VeltaZa.Backend;

internal class SkipRange
{
    public int? SkipGreaterThan { get; set; }
}
