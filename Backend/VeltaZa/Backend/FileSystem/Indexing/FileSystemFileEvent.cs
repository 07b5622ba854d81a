/*
 * Progress event for one file that carries its work item, its fetch record and a forced-processing
 * flag.
 */
namespace VeltaZa.Backend.FileSystem.Indexing
{
    internal class FileSystemFileEvent : FileSystemProgressEvent
    {
        public FileSystemFileEvent() { }

        public FileSystemWorkItem WorkItem { get; set; }

        public FileFetchRecord FetchRecord { get; set; }

        public bool IsForced { get; set; }
    }
}
