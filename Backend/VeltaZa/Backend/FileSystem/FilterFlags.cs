namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// Whether an ignore rule (<see cref="FileSystemIgnore"/>) takes in or leaves out what it matches.
/// </summary>
internal enum FilterFlags
{
    Include,
    Exclude
}
