#nullable enable

using System.Runtime.InteropServices;

/// <summary>
/// Header of a meta block entry (<c>MetaBlockFile</c>): the length in chars of the text that follows it.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
struct gh_eval_azc
{
    public static readonly unsafe uint eval_b = (uint)sizeof(gh_eval_azc);

    public uint eval_a;

    public int eval_d;
}
