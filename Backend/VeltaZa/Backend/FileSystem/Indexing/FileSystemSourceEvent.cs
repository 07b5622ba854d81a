/*
 * Base event that names its source; the constructor copies source.Id into SourceId, so a null
 * source throws there, and the two values can drift apart if Source is reassigned later.
 */
namespace VeltaZa.Backend.FileSystem.Indexing
{
    internal class FileSystemSourceEvent : FileSystemEventBase
    {
        public FileSystemSourceEvent() { }

        public FileSystemSourceEvent( FileSystemEventSource source, string name )
        {
            Source=source;
            SourceId=source.Id;
            Name=name;
        }

        public FileSystemEventSource Source { get; set; }

        public string SourceId { get; set; }

        public string Name { get; set; }
    }
}
