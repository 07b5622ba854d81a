/*
 * Thrown when a file or directory is missing; the shorter constructors chain down, passing null
 * for whatever they omit.
 */
namespace VeltaZa.Backend.FileSystem.IO;

/// <summary>
/// 文件或目录不存在
/// </summary>
public class FileObjectNotFoundException(string? message, Exception? innerException) : Exception(message, innerException)
{
    public FileObjectNotFoundException()
        : this(null) { }

    public FileObjectNotFoundException(string? message)
        : this(message, null) { }
}
