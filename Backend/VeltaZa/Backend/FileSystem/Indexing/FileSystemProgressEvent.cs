/*
 * Source event with public counters for processed, total and failed items.
 */
namespace VeltaZa.Backend.FileSystem.Indexing
{
    internal class FileSystemProgressEvent : FileSystemSourceEvent
    {
        public int Processed;
        public int Total;
        public int Failed;

        public FileSystemProgressEvent() { }
    }
}
