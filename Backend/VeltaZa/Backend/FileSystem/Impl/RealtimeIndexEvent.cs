using System.IO;

namespace VeltaZa.Backend.FileSystem.Impl;

/// <summary>A slot of the realtime index ring: the entry found and what to write of it.</summary>
internal class RealtimeIndexEvent
{
    public IndexPayload Payload { get; set; }

    public FileSystemInfo FileSystemInfo { get; private set; }

    public FileEntity Entry { get; private set; }

    public void SetFileSystemInfo(FileSystemInfo info) => FileSystemInfo = info;

    public void SetEntry(FileEntity entry) => Entry = entry;
}
