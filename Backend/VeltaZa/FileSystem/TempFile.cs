/*
 * Pairs a temporary file path with its source and an indexed entry built from that path. The
 * constructor creates the high-level file object and asserts that it is non-null before wrapping
 * it.
 */
using System;
using System.Diagnostics;
using IoFile = System.IO.File;
using IoDirectory = System.IO.Directory;
using IoPath = System.IO.Path;
using Priravio.Diagnostics;
using VeltaZa;

namespace VeltaZa.FileSystem;

[DebuggerDisplay("TempPath = {TempPath}, Entry = {Entry}")]
internal class FileTempPath
{
    public readonly TempFileSource Source;

    public readonly string TempPath;

    public readonly IndexedFileEntry Entry;

    public static Action ClearContentStub = () => { };

    public FileTempPath(TempFileSource source, string path)
    {
        Source = source;
        TempPath = path;
        var fileObj = HighLevelFileSystem.Create(path);
        Assertion.Assert(fileObj != null);
        Entry = new IndexedFileEntry(fileObj);
    }
}
