using System;
using System.IO;
using VeltaZa.Backend.FileSystem.Implementations.Ntfs;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// Reads a volume's master file table from its device (\\.\C:, Windows, elevated).
/// </summary>
internal sealed class MftVolumeReader : IDisposable
{
    private readonly DriveInfo _drive;
    private readonly int _bufferCount;
    private Stream _stream;

    public MftVolumeReader(DriveInfo drive, int bufferCount)
    {
        _drive = drive;
        _bufferCount = bufferCount;
    }

    /// <summary>The reader of the volume's master file table.</summary>
    public MasterFileTableReader OpenReader()
    {
        _stream = new FileStream(VolumeHelper.GetVolumeDevicePath(_drive.Name), FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 4096 * Math.Max(_bufferCount, 1));
        return new MasterFileTableReader(_stream);
    }

    public void Dispose() => _stream?.Dispose();
}
