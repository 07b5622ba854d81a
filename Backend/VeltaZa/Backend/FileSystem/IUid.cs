namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// Gives an item its identifier (used by <see cref="VolumeFactory"/> for the volume's Id).
/// </summary>
internal interface IUid<T>
{
    string NewId(T item);
}
