/*
 * Exception for failed updates to the file system or its ledger, always wrapping an inner
 * exception.
 */
using VeltaZa.Backend.FileSystem.IO;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// 处理文件系统或台账的更新出现问题
/// </summary>
/// <param name="message"></param>
/// <param name="innerException"></param>
public class UpdateException(string? message, Exception innerException) : Exception(message, innerException)
{
    /// <summary>
    /// Builds the message from the inner exception's Message.
    /// </summary>
    public UpdateException(Exception innerException)
        : this($"执行移动时出现错误: {innerException.Message}", innerException) { }

    /// <summary>
    /// Puts the failing record id in the message.
    /// </summary>
    public UpdateException(long recordId, Exception innerException)
        : this($"记录{recordId}执行更新时出现错误: {innerException.Message}", innerException) { }
}
