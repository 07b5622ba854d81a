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
            eval_a = key;
            this.b = layout;
            this.eval_c = primary;
            this.eval_d = secondary;
            this.eval_e = compact;
        }

        public readonly string eval_a;

        public LineEntryHeader b;

        public string eval_c;

        public string eval_d;

        public string? eval_e;

        [NonSerialized]
        internal string eval_f;
    }

    public class gx
    {
        public gx(string name)
        {
            this.eval_a = name;
        }

        public readonly string eval_a;
        [NonSerialized]
        internal string eval_c;

        public readonly List<eval_b> eval_b = new();

        public void a(string key, string secondary, string primary, string? compact)
        {
            LineEntryHeader layout = new LineEntryHeader(0, (ushort)primary.Length, (ushort)secondary.Length, compact == null ? (ushort)0 : (ushort)compact.Length);
            this.eval_b.Add(new eval_b(key, layout, primary.ToLowerInvariant(), secondary.ToLowerInvariant(), compact?.ToLowerInvariant()));
        }

        public void a(string key, string secondary, string primary)
        {
            var compact = secondary.Replace(" ", "");
            LineEntryHeader layout = new LineEntryHeader(0, (ushort)primary.Length, (ushort)secondary.Length, (compact.Length == primary.Length) ? (ushort)0 : (ushort)compact.Length);
            this.eval_b.Add(new eval_b(key, layout, primary.ToLowerInvariant(), secondary.ToLowerInvariant(), compact?.ToLowerInvariant()));
        }

        public void a(string key, LineEntryHeader layout, string primary, string secondary, string? compact)
        {
            this.eval_b.Add(new eval_b(key, layout, primary, secondary, compact));
        }
    }

    readonly List<gx> groups = new List<gx>();
    int currentIndex, variantIndex;
    gx currentGroup=null!;
    IntPtr currentPointer;
    public gx eval_a(string name, Action<gx> configure)
    {
        gx group = new(name);
        configure(group);
        groups.Add(group);
        return group;
    }

    public void eval_a(gx group)
    {
        currentGroup = group;
        currentIndex = 0;
        variantIndex = 0;
    }

    public unsafe LineEntryHeader* cag(scoped in long position)
    {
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
            long total = 0;

            for (int i = 0; i < currentGroup.eval_b.Count; i++)
            {
                total += currentGroup.eval_b[i].b.eval_h();

                if (total == position)
                {
                    currentIndex = i + 1;
                    break;
                }
            }
        }

        LineEntryHeader entry = currentGroup.eval_b[currentIndex].b;

        IntPtr pointer = Marshal.AllocHGlobal(Marshal.SizeOf<LineEntryHeader>(entry));
        Marshal.StructureToPtr(entry, pointer, false);

        currentPointer = pointer;
        return (LineEntryHeader*)pointer.ToPointer();
    }

    public ReadOnlySpan<char> cah(scoped in uint content, scoped in int variant)
    {
        eval_b entry = currentGroup.eval_b[currentIndex];

        switch (variantIndex++)
        {
            case 0:
                return entry.eval_c;

            case 1:
                return entry.eval_d;

            case 2:
                return entry.eval_e;

            default:
                throw new InvalidOperationException($"{variantIndex} out of range");
        }
    }

    unsafe LineEntryHeader* ILineSource.eval_b(in long position)
        => cag(in position);

    ReadOnlySpan<char> ILineSource.eval_b(in uint content, in int variant)
        => cah(in content, in variant);
}
