/*
 * Two Id holders that differ only in whether Id must be set at initialization.
 */
namespace VeltaZa.Backend.FileSystem;

internal class EntryIdentity
{
    public string Id { get; set; }
}

internal class RequiredEntryIdentity
{
    public required string Id { get; set; }
}
