namespace VeltaZa.Backend.FileSystem.Providers;

/// <summary>
/// 文件系统提供者
/// </summary>
internal class FileSystemProvider
{
}
