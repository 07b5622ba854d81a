namespace VeltaZa.Backend.FileSystem.Impl;

/// <summary>The machine's own file system.</summary>
internal class PhysicalFileSystem : IFileSystem
{
}
