using System;
using VeltaZa.Backend.FileSystem;

/// <summary>The removal of a source from the index ended (dispatched to the sources' store); <see cref="eval_c"/> is set when it failed.</summary>
internal class DoneRemoveFileSystemSourceAction(FileSystemSource source, Exception error = null)
{
    public FileSystemSource eval_d() => source;

    public Exception eval_c() => error;
}
