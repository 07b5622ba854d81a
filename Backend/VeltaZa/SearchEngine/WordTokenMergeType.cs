/*
 * RemoveAllDuplicate (22) equals Merge, IgnorePosition and IgnoreWordType combined.
 */
using System;

namespace VeltaZa.SearchEngine;

[Flags]
internal enum WordTokenMergeType
{
    None = 0,
    Merge = 2,
    IgnorePosition = 4,
    IgnoreWordType = 16,
    RemoveAllDuplicate = 22,
}
