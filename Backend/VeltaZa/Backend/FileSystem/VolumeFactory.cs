using System;
using System.IO;
using VeltaZa.Backend.Backend.Adapter.DataSource.VolumeSource;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// Makes the volume of a drive (mount point): name, kind, format, label, sizes and whether it could be read.
/// </summary>
internal static class VolumeFactory
{
    public static Volume Create(DriveInfo drive, IUid<Volume> factory)
    {
        var volume = new Volume
        {
            Drive = drive,
            Name = drive.Name,
            Id = drive.Name.Trim('/', '\\').Trim(':').Replace('/', '#').Replace('\\', '#')
        };
        try
        {
            volume.DriveType = drive.DriveType;
            if (drive.IsReady)
            {
                volume.DriveFormat = drive.DriveFormat;
                volume.VolumeLabel = drive.VolumeLabel;
                volume.AvailableFreeSpace = drive.AvailableFreeSpace;
                volume.TotalFreeSpace = drive.TotalFreeSpace;
                volume.TotalSize = drive.TotalSize;
                volume.Status = VolumeStatus.Valid;
            }
            else
            {
                volume.Status = VolumeStatus.Invalid;
            }
        }
        catch (Exception ex)
        {
            volume.Status = VolumeStatus.Invalid;
            volume.StatusException = ex;
        }
        if (factory != null)
        {
            volume.Id = factory.NewId(volume);
        }
        return volume;
    }
}
