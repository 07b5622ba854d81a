using Priravio.Redux;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// The dispatch scope of the file system's stores (the volume store <c>VolumeService</c> updates its state under it).
/// </summary>
internal sealed class FileSystemDispatcher : IDispatcher
{
}
