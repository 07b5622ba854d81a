using System;
using VeltaZa.Backend.FileSystem;

/// <summary>The removal of a source from the index ended (dispatched to the sources' store); <see cref="GetError"/> is set when it failed.</summary>
internal class DoneRemoveFileSystemSourceAction(FileSystemSource source, Exception error = null)
{
    public FileSystemSource GetSource() => source;

    public Exception GetError() => error;
}
