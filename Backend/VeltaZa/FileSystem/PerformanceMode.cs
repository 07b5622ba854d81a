/*
 * Performance levels ordered by number, from Lowest at 1 to Full at 10, where Default equals the
 * obsolete Auto.
 */
using System;

namespace VeltaZa.FileSystem;

public enum PerformanceMode
{
    [Obsolete]
    Auto = 0,
    Default = 0,
    Full = 10,
    High = 9,
    AboveNormal = 8,
    Normal = 6,
    BelowNormal = 4,
    Low = 2,
    Lowest = 1,
    Unset = -1,
}
