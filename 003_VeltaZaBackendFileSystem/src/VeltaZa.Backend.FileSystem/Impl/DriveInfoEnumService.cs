using System.IO;
using System.Linq;

namespace VeltaZa.Backend.FileSystem.Impl;

/// <summary>The machine's ready drives.</summary>
internal class DriveInfoEnumService : IDriveInfoEnumService
{
    public DriveInfo[] GetDrives() => DriveInfo.GetDrives().Where(x => x.IsReady).ToArray();
}
