namespace VeltaZa.Backend.FileSystem.Enum;

/// <summary>
/// The kind of a file catalog (its values are named nowhere in the sources).
/// </summary>
public enum FileCatalogClass
{
}
