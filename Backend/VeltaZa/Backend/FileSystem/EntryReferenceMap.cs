/*
 * Maps string keys to EntryReference holders in an immutable dictionary that starts empty, so
 * changing the key set means assigning a new dictionary.
 */
using System.Collections.Immutable;

namespace VeltaZa.Backend.FileSystem;

internal class EntryReferenceMap
{
    public ImmutableDictionary<string, EntryReference> Entries { get; set; } = ImmutableDictionary<string, EntryReference>.Empty;
}
