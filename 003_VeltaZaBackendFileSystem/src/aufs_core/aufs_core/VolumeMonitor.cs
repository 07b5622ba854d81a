#nullable enable

using System;
using Microsoft.Win32.SafeHandles;
using System.Buffers;

class VolumeMonitor
{
    public SafeFileHandle eval_a;
    public IntPtr eval_b;

    public string eval_d() => stored;
    internal void eval_d(string value) => stored = value;

    string? stored;
}
