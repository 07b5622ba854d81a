/*
 * Holds line entries in managed lists and serves them through the same ILineSource interface as
 * the mapped file. Groups are built with AddGroup, and one is made current with SelectGroup. A
 * position lookup then picks an entry and returns an unmanaged copy of its header. After that,
 * each text call returns the next of its primary, secondary and compact strings. The current
 * group, entry index, text index and single unmanaged copy are state shared across these calls.
 * SelectGroup must run before any lookup, because currentGroup starts null.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

class MemoryLineSource: ILineSource
{
    public class eval_b
    {
        public eval_b(string key, LineEntryHeader layout, string primary, string secondary, string? compact)
        {
            Key = key;
            this.Header = layout;
            this.Primary = primary;
            this.Secondary = secondary;
            this.Compact = compact;
        }

        public readonly string Key;

        public LineEntryHeader Header;

        public string Primary;

        public string Secondary;

        public string? Compact;

        [NonSerialized]
        internal string eval_f;
    }

    public class gx
    {
        public gx(string name)
        {
            this.Name = name;
        }

        public readonly string Name;
        [NonSerialized]
        internal string eval_c;

        public readonly List<eval_b> Entries = new();

        public void Add(string key, string secondary, string primary, string? compact)
        {
            // The header's offset field is 0 and the text lengths are taken before lowercasing.
            // The compact length is 0 when compact is null.
            LineEntryHeader layout = new LineEntryHeader(0, (ushort)primary.Length, (ushort)secondary.Length, compact == null ? (ushort)0 : (ushort)compact.Length);
            this.Entries.Add(new eval_b(key, layout, primary.ToLowerInvariant(), secondary.ToLowerInvariant(), compact?.ToLowerInvariant()));
        }

        public void Add(string key, string secondary, string primary)
        {
            // For example, a secondary of "foo bar" gives a compact of "foobar" (6 chars). With a
            // 6-char primary, the header records compact length 0, though the lowered compact
            // string is still stored.
            var compact = secondary.Replace(" ", "");
            LineEntryHeader layout = new LineEntryHeader(0, (ushort)primary.Length, (ushort)secondary.Length, (compact.Length == primary.Length) ? (ushort)0 : (ushort)compact.Length);
            this.Entries.Add(new eval_b(key, layout, primary.ToLowerInvariant(), secondary.ToLowerInvariant(), compact?.ToLowerInvariant()));
        }

        public void Add(string key, LineEntryHeader layout, string primary, string secondary, string? compact)
        {
            this.Entries.Add(new eval_b(key, layout, primary, secondary, compact));
        }
    }

    readonly List<gx> groups = new List<gx>();
    int currentIndex, variantIndex;
    gx currentGroup=null!;
    IntPtr currentPointer;
    public gx AddGroup(string name, Action<gx> configure)
    {
        gx group = new(name);
        configure(group);
        groups.Add(group);
        return group;
    }

    public void SelectGroup(gx group)
    {
        currentGroup = group;
        currentIndex = 0;
        variantIndex = 0;
    }

    public unsafe LineEntryHeader* cag(scoped in long position)
    {
        // Only one unmanaged header copy is alive at a time, so a pointer returned earlier is
        // freed here and must not be used after the next call.
        if (currentPointer != IntPtr.Zero)
        {
            Marshal.FreeHGlobal(currentPointer);
            currentPointer = IntPtr.Zero;
        }

        variantIndex = 0;

        if (position <= 0)
        {
            currentIndex = 0;
        }
        else
        {
            // Position is a running sum of entry sizes. With sizes 10 and 12, position 10 selects
            // index 1 and 22 selects index 2.
            long total = 0;

            for (int i = 0; i < currentGroup.Entries.Count; i++)
            {
                total += currentGroup.Entries[i].Header.GetEntrySize();

                if (total == position)
                {
                    currentIndex = i + 1;
                    break;
                }
            }
        }

        LineEntryHeader entry = currentGroup.Entries[currentIndex].Header;

        IntPtr pointer = Marshal.AllocHGlobal(Marshal.SizeOf<LineEntryHeader>(entry));
        Marshal.StructureToPtr(entry, pointer, false);

        currentPointer = pointer;
        return (LineEntryHeader*)pointer.ToPointer();
    }

    public ReadOnlySpan<char> cah(scoped in uint content, scoped in int variant)
    {
        eval_b entry = currentGroup.Entries[currentIndex];

        // Successive calls after a lookup yield primary, secondary, then compact. A fourth call
        // throws until cag resets the counter.
        switch (variantIndex++)
        {
            case 0:
                return entry.Primary;

            case 1:
                return entry.Secondary;

            case 2:
                return entry.Compact;

            default:
                throw new InvalidOperationException($"{variantIndex} out of range");
        }
    }

    unsafe LineEntryHeader* ILineSource.eval_b(in long position)
        => cag(in position);

    ReadOnlySpan<char> ILineSource.eval_b(in uint content, in int variant)
        => cah(in content, in variant);
}
