/*
 * Holds metadata for one file-system entry, built from a gh_eval_ay0 record plus a full path. The
 * constructor runs b first, which clears fields through f and copies size, kind and the time
 * source from the record; only then are path and name set. Extension, Directory, CreatedAtUtc and
 * LastWriteAtUtc are computed on first read and cached, and their setters replace the cached
 * value.
 */
using avs;
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;

namespace avs;

[DebuggerDisplay("Name={Name},LongName={Path}")]
internal class gh_eval_ayy : gh_eval_oo, gh_eval_on, gh_eval_gk, gh_eval_oq, gh_eval_gj, gh_eval_om, gh_eval_ol, gh_eval_op
{
    #region IFile

    public gh_eval_ay2 eval_a;
    internal gh_eval_ah eval_b;

    private string id;
    private string extraValue;

    private int version;
    private int rowVersion;

    // Основные свойства
    private string name;
    private string extension;
    private long size;

    // Места
    private string path;
    private string directory;

    // Категория
    private gh_eval_ok fileType;

    private DateTime? createdAtUtc;
    private DateTime setupAtUtc;
    private DateTime? lastWriteAtUtc;
    private DateTime lastAccessAtUtc;

    [NonSerialized]
    private string cachedText;

    #endregion

    /// <summary>
    /// b has to run before path and name are assigned, because f inside it sets both to null. Name
    /// is the last path segment, so "C:\a\b.txt" gives "b.txt".
    /// </summary>
    internal gh_eval_ayy(ref gh_eval_ay0 entry, in string fullPath)
    {
        b(ref entry);
        path = fullPath;
        name = System.IO.Path.GetFileName(fullPath);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal void b(ref gh_eval_ay0 entry)
    {
        f();
        eval_a = entry.eval_b;
        eval_b = entry.eval_e;
        size = entry.d;
        // Any eval_c value with the Directory flag set gives Directory; every other value gives
        // File.
        FileType = ((gh_eval_j)entry.eval_c).HasFlag(gh_eval_j.Directory) ? gh_eval_ok.Directory : gh_eval_ok.File;
    }

    /// <summary>
    /// Setting the cached fields back to null or default makes their getters derive them again. Id,
    /// the versions, setupAtUtc and lastAccessAtUtc keep their values.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void f()
    {
        name = null;
        createdAtUtc = default;
        lastWriteAtUtc = default;
        path = null;
        directory = null;
        extension = null;
        size = 0L;
    }

    public string Id { get => id; set => id = value; }
    public string eval_e() => extraValue;
    public void eval_e(string value) => extraValue = value;

    /// <summary>
    /// Версия.
    /// </summary>
    public int Version { get => version; set => version = value; }

    /// <summary>
    /// Версия строки.
    /// </summary>
    public int RowVersion { get => rowVersion; set => rowVersion = value; }

    public string Name { get => name; set => name = value; }
    /// <summary>
    /// The extension is derived once from name, so "b.txt" gives ".txt". Changing Name afterwards
    /// leaves the cached extension as it was.
    /// </summary>
    public string Extension { get => extension ?? (extension = System.IO.Path.GetExtension(name)); set => extension = value; }
    public long Size { get => size; set => size = value; }
    public string Path { get => path; set => path = value; }
    public string Directory { get => directory ?? (directory = System.IO.Path.GetDirectoryName(path)); set => directory = value; }
    public gh_eval_ok FileType { get => fileType; set => fileType = value; }

    /// <summary>
    /// eval_a is read as a Windows file time, counted in 100-ns ticks from 1601, and the result is
    /// cached. eval_b must be non-null on the first read.
    /// </summary>
    public DateTime CreatedAtUtc { get => createdAtUtc ?? (createdAtUtc = DateTime.FromFileTimeUtc((long)eval_b.eval_a)).Value; set => createdAtUtc = value; }
    public DateTime SetupAtUtc { get => setupAtUtc; set => setupAtUtc = value; }

    public DateTime LastWriteAtUtc
    {
        get
        {
            // This works like CreatedAtUtc, but it reads eval_c from eval_b.
            return lastWriteAtUtc ?? (lastWriteAtUtc = DateTime.FromFileTimeUtc((long)eval_b.eval_c)).Value;
        }
        set => lastWriteAtUtc = value;
    }
    public DateTime LastAccessAtUtc { get => lastAccessAtUtc; set => lastAccessAtUtc = value; }
}
