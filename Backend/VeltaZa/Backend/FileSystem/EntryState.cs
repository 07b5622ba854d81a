namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// State of an entry.
/// </summary>
public enum EntryState
{
    Pending
}
