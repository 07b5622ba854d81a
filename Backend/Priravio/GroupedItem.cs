/*
 * Immutable pairing of a value with its group number and index, which the debugger shows on one
 * line.
 */
using System.Diagnostics;

namespace Priravio;

[DebuggerDisplay("Group = {Group}, Index = {Index}, Data = {Data}")]
internal struct GroupedItem<T>
{
    public readonly T Data;
    public readonly int Group;
    public readonly int Index;

    public GroupedItem(T data, int group, int index)
    {
        Data = data;
        Index = index;
        Group = group;
    }
}
