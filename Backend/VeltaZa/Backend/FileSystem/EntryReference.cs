/*
 * Mutable holder for an EntryState; Copy returns a new holder set to the same Value.
 */
namespace VeltaZa.Backend.FileSystem;

internal class EntryReference
{
    public EntryState Value { get; set; }

    public EntryReference Copy()
    {
        return new EntryReference { Value = Value };
    }
}
