/*
 * Exception for file record selector failures; the shorter constructors chain to the primary one,
 * passing null for what they omit.
 */
namespace VeltaZa.Backend.FileSystem.IO;

/// <summary>
/// 文件记录选择器
/// </summary>
/// <param name="message"></param>
/// <param name="innerException"></param>
public class FileSelectorException(string? message, Exception? innerException) : Exception(message, innerException)
{
    public FileSelectorException()
        : this(null) { }

    public FileSelectorException(string? message)
        : this(message, null) { }
}
