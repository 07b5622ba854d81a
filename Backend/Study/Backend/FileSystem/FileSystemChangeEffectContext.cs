/*
 * Bundles one file-system change with the file it concerns, the handler and file context that work
 * on it, and an optional query of its effects, into one object.
 */
using Study.Backend.FileSystem.AppService;

namespace Study.Backend.FileSystem;

class FileSystemChangeEffectContext
{
    public FileSystemChangeEffectContext(
        FileSystemChange change,
        FileSystemFileInfo file,
        FileSystemChangeHandler handler,
        FileSystemFileContext fileContext,
        IQueryable<FileSystemChangeEffect>? effects = null)
    {
        Change = change;
        File = file;
        Handler = handler;
        FileContext = fileContext;
        Effects = effects;
    }

    public FileSystemChange Change { get; init; }

    public FileSystemFileInfo File { get; init; }

    public FileSystemFileContext FileContext { get; set; }

    public FileSystemChangeHandler Handler { get; set; }

    /// <summary>
    /// Null when the constructor got no effects. Unlike Change and File, this property, Handler and
    /// FileContext can be replaced after construction.
    /// </summary>
    public IQueryable<FileSystemChangeEffect>? Effects { get; set; }
}
