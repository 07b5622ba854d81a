namespace VeltaZa.Backend.FileSystem;

/// <summary>
///     A stored object of the file system (a row of one of its tables).
/// </summary>
internal interface IEntity
{
}
