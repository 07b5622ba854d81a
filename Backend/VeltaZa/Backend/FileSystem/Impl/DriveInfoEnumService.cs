namespace VeltaZa.Backend.FileSystem.Impl;

/// <summary>The machine's drives.</summary>
internal class DriveInfoEnumService : IDriveInfoEnumService
{
}
