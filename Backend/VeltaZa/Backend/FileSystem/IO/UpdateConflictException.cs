/*
 * Thrown when a file-system update meets targets that already exist, bundling one
 * UpdateSourceException per failing source. Each constructor copies the given collection into a
 * new read-only list, so later changes to the caller's collection do not show in Exceptions.
 */
using VeltaZa.Common.IO;

namespace VeltaZa.Backend.FileSystem.IO;

/// <summary>
/// 在文件系统更新时，目标文件已存在
/// </summary>
public class UpdateConflictException : Exception
{
    public IReadOnlyCollection<UpdateSourceException> Exceptions { get; }

    public UpdateConflictException(ICollection<UpdateSourceException> exceptions)
        : base()
    {
        Exceptions = exceptions.ToList().AsReadOnly();
    }

    public UpdateConflictException(ICollection<UpdateSourceException> exceptions, string? message)
        : base(message)
    {
        Exceptions = exceptions.ToList().AsReadOnly();
    }

    public UpdateConflictException(ICollection<UpdateSourceException> exceptions, string? message, Exception? innerException)
        : base(message, innerException)
    {
        Exceptions = exceptions.ToList().AsReadOnly();
    }
}
