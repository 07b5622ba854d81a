using System.IO;

namespace VeltaZa.Backend.FileSystem.Impl;

/// <summary>The drives of the machine.</summary>
internal interface IDriveInfoEnumService
{
    DriveInfo[] GetDrives();
}
