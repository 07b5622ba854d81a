/*
 * Source event that carries a file system payload in a public field.
 */
namespace VeltaZa.Backend.FileSystem.Indexing
{
    internal class FileSystemPayloadEvent : FileSystemSourceEvent
    {
        public FileSystemPayload Payload;

        public FileSystemPayloadEvent() { }
    }
}
