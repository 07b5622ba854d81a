namespace VeltaZa.Backend.FileSystem.Enum;

/// <summary>
/// The kind of a file record (its values are named nowhere in the sources).
/// </summary>
public enum FileRecordType
{
}
