using System;
using VeltaZa.Backend.FileSystem;

/// <summary>A source was added (dispatched to the sources' store); <see cref="eval_mz"/> is set when the add failed.</summary>
internal class AddFileSystemSourceAction(FileSystemSource source, Exception error = null)
{
    public FileSystemSource eval_f() => source;

    public Exception eval_mz() => error;
}
