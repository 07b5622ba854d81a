/*
 * Immutable record of a list of items, its group number and the index where the range starts,
 * which the debugger shows compactly.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace Priravio;

[DebuggerDisplay("Group = {Group}, Index = {StartIndex}, Items = {Items}")]
internal struct GroupedRange<T>
{
    public readonly IList<T> Items;
    public readonly int Group;
    public readonly int StartIndex;

    public GroupedRange(IList<T> items, int group, int startIndex)
    {
        Items = items;
        StartIndex = startIndex;
        Group = group;
    }
}
