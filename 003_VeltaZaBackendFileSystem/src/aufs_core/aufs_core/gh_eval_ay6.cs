#nullable enable

using System.IO;
using System.Runtime.CompilerServices;

/// <summary>
/// The main file of the volume index: one <see cref="gh_eval_ay5"/> per MFT record number.
/// </summary>
unsafe class gh_eval_ay6 : gh_eval_azl
{
    private gh_eval_ay6(string path, string library, long capacity) : base(path, library, capacity) { }

    private gh_eval_ay6(FileInfo info, string library) : base(info, library) { }

    /// <summary>Opens the main file at <paramref name="info"/>; false when there is none.</summary>
    public static bool eval_a(FileInfo info, string library, out gh_eval_ay6 result)
    {
        result = info.Exists && info.Length > 0 ? new gh_eval_ay6(info, library) : null!;
        return result != null;
    }

    /// <summary>The number of record numbers the file holds.</summary>
    public new long eval_b => eval_g() / sizeof(gh_eval_ay5);

    /// <summary>A new main file at <paramref name="path"/> for <paramref name="count"/> record numbers.</summary>
    public static gh_eval_ay6 eval_a(string path, string library, uint count) =>
        new(path, library, (long)count * sizeof(gh_eval_ay5));

    /// <summary>The record of MFT record number <paramref name="index"/>.</summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public gh_eval_ay5* eval_a(long index) => (gh_eval_ay5*)eval_j + index;
}
