#nullable enable

using System.Runtime.CompilerServices;

/// <summary>
/// The main file of the volume index: one <see cref="gh_eval_ay5"/> per MFT record number.
/// </summary>
unsafe class gh_eval_ay6 : gh_eval_azl
{
    private gh_eval_ay6(string path, string library, long capacity) : base(path, library, capacity) { }

    /// <summary>A new main file at <paramref name="path"/> for <paramref name="count"/> record numbers.</summary>
    public static gh_eval_ay6 eval_a(string path, string library, uint count) =>
        new(path, library, (long)count * sizeof(gh_eval_ay5));

    /// <summary>The record of MFT record number <paramref name="index"/>.</summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public gh_eval_ay5* eval_a(long index) => (gh_eval_ay5*)eval_j + index;
}
