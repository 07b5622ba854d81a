using System;
using VeltaZa.Backend.FileSystem;

/// <summary>A source was added (dispatched to the sources' store); <see cref="GetError"/> is set when the add failed.</summary>
internal class AddFileSystemSourceAction(FileSystemSource source, Exception error = null)
{
    public FileSystemSource GetSource() => source;

    public Exception GetError() => error;
}
