namespace VeltaZa.Backend.FileSystem.Enum;

/// <summary>
/// How far a file record's content is indexed (its values are named nowhere in the sources).
/// </summary>
public enum IndexState
{
}
