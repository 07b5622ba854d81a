using System;
using VeltaZa.Backend.FileSystem;

/// <summary>The removal of a source from the index failed (dispatched to the sources' store).</summary>
internal class FailRemoveFileSystemSourceAction(FileSystemSource source, Exception error)
{
    public FileSystemSource GetSource() => source;

    public Exception GetError() => error;
}
