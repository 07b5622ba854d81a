/*
 * Wraps an error from an update source; the one-argument constructor builds its message from the
 * inner exception's Source and Message.
 */
using VeltaZa.Common.IO;

namespace VeltaZa.Backend.FileSystem.IO;

/// <summary>
/// 对应的文件源发生错误
/// </summary>
/// <param name="message"></param>
/// <param name="innerException"></param>
public class UpdateSourceException(string? message, Exception innerException) : Exception(message, innerException)
{
    public UpdateSourceException(Exception innerException)
        : this($"执行更新源{innerException.Source}出现错误: {innerException.Message}", innerException) { }

    /// <summary>
    /// Hides the string Exception.Source with the ISource that failed.
    /// </summary>
    public new ISource Source { get; set; }
}
