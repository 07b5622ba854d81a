/*
 * Turns a path or a FileSystemInfo into a gh_eval_oo, and through GetEntry into a gh_eval_axi;
 * path routes first look the path up and return null when nothing is found, while FileSystemInfo
 * routes throw on null.
 */
using System;
using VeltaZa.Backend.FileSystem;
using System.IO;

internal class FileSystemEntryResolver
{
    [NonSerialized] private string cachedPath;

    public static gh_eval_oo Resolve(string path, gh_eval_ok mode = gh_eval_ok.gh_eval_61t)
    {
        return gh_eval_awl.a(path, mode);
    }

    public static gh_eval_oo FromPath(string path)
    {
        var fsi = gh_eval_oe.eval_b(path);
        if (fsi == null) { return null; }
        return gh_eval_awo.eval_a(fsi, (string)null, (string)null);
    }

    public static gh_eval_oo FromInfo(System.IO.FileSystemInfo fsi)
    {
        if (fsi == null) throw new ArgumentNullException(nameof(fsi));
        return gh_eval_awo.eval_a(fsi, (string)null, (string)null);
    }

    public gh_eval_axi GetEntry(System.IO.FileSystemInfo fsi)
    {
        return gh_eval_a5v.eval_a(FromInfo(fsi), fsi);
    }

    public gh_eval_axi GetEntry(string path)
    {
        var entry = FromPath(path);
        // An unresolved path gives null here rather than the exception the FileSystemInfo overload
        // throws.
        if (entry is null) { return null; }
        return gh_eval_a5v.eval_a(entry, path);
    }
}
