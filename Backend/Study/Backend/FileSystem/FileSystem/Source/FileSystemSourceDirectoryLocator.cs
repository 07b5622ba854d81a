/*
 * Works out which configured sources a file system change leaves and enters by looking up paths in
 * the shared source store. Each overload returns a SourceChange that pairs the source owning the
 * old path with the one owning the new path. The second member is null when the change has no new
 * path. When the new path stays under the old source, that same instance is reused instead of
 * making another store lookup.
 */
using System;
using Priravio.Diagnostics;
using Study.Backend.FileSystem.Contracts.Source;
using Study.Backend.FileSystem.Contracts.Volume;

namespace Study.Backend.FileSystem.FileSystem.Source;

internal class FileSystemSourceDirectoryLocator
{
    private readonly FileSystemSourceStore sourceStore;

    public FileSystemSourceDirectoryLocator(FileSystemSourceStore sourceStore)
    {
        this.sourceStore = sourceStore;
    }

    public SourceChange GetSourceChange(FSChange change, FileSystemSourceInfo fromSource)
    {
        if (fromSource == null)
            throw new ArgumentNullException(nameof(fromSource));

        // Precondition: the caller's source must already contain the change's old path.
        Assertion.Assert(fromSource.HasChild(change.Path));

        if (change.NewPath == null)
            return new SourceChange(fromSource, null);

        var toSource = fromSource.HasChild(change.NewPath)
            ? fromSource
            : GetSource(change.NewPath, false);

        return new SourceChange(fromSource, toSource);
    }

    public SourceChange GetSourceChange(FSChange change)
    {
        var fromSource = GetSource(change.Path, false);
        if (change.NewPath == null)
            return new SourceChange(fromSource, null);

        // Delegating means the old path is looked up again by the string overload.
        return GetSourceChange(change.Path, change.NewPath);
    }

    public SourceChange GetSourceChange(string fromPath, string toPath)
    {
        var fromSource = GetSource(fromPath, false);

        // fromSource is null when no source owns fromPath; then toPath is always looked up in the
        // store.
        var toSource = fromSource != null && fromSource.HasChild(toPath)
            ? fromSource
            : GetSource(toPath, false);

        return new SourceChange(fromSource, toSource);
    }

    public FileSystemSourceInfo? GetSource(string path, bool includeAll = false)
    {
        return sourceStore.FindSourceByPath(path, includeAll);
    }

    public FileSystemSourceInfo? GetSource(string path)
    {
        return sourceStore.FindSourceByPath(path);
    }
}
