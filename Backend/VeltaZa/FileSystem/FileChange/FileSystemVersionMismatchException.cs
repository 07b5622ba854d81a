/*
 * Exception for a file version mismatch that can carry the file's path and keeps that path when
 * serialized.
 */
namespace VeltaZa.FileSystem.FileChange;

[Serializable]
internal class FileSystemVersionMismatchException : Exception
{
    /// <summary>
    /// These first two constructors leave Path null.
    /// </summary>
    public FileSystemVersionMismatchException(string message) : base(message) { }
    public FileSystemVersionMismatchException(string message, Exception innerException) : base(message, innerException) { }

    /// <summary>
    /// If message is null, the text is built from the path; for example, path "a.txt" gives "File
    /// 'a.txt' version mismatch".
    /// </summary>
    public FileSystemVersionMismatchException(string path, string? message) : base(message ?? $"File '{path}' version mismatch")
    {
        Path = path;
    }

    /// <summary>
    /// The fallback message also appends the inner exception's message after a comma.
    /// </summary>
    public FileSystemVersionMismatchException(string path, string? message, Exception innerException) : base(message ?? $"File '{path}' version mismatch, {innerException.Message}", innerException)
    {
        Path = path;
    }

    public string Path { get; set; }

    /// <summary>
    /// Adds Path to the serialization data after the base fields, under the key "Path".
    /// </summary>
    public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
        if(info == null)
        {
            throw new ArgumentNullException(nameof(info));
        }
        base.GetObjectData(info, context);
        info.AddValue(nameof(Path), Path, typeof(string));
    }
}
