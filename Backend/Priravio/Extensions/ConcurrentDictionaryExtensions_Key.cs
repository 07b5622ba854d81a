/*
 * Finds a dictionary entry by its exact key together with its child entries, whose keys start with
 * the key, ignoring case, and continue with '.' or '['. The bool check reports whether there is at
 * least one such entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Priravio.Extensions
{
    internal static class DictionaryKeyLookup
    {
        public static IEnumerable<KeyValuePair<string, TValue>> GetEntryAndChildren<TValue>(IDictionary<string, TValue> dictionary, string key)
        {
            if (dictionary.TryGetValue(key, out var value))
            {
                yield return new KeyValuePair<string, TValue>(key, value);
            }

            foreach (var entry in dictionary)
            {
                var entryKey = entry.Key;
                if (!entryKey.StartsWith(key, StringComparison.OrdinalIgnoreCase) || entryKey.Length <= key.Length)
                {
                    continue;
                }

                // For key "a", the keys "a.b" and "A[0]" match but "ab" does not; the length check
                // above keeps this index in range.
                var separator = entryKey[key.Length];
                if (separator == '.' || separator == '[')
                {
                    yield return entry;
                }
            }
        }

        public static bool HasEntryOrChildren<TValue>(IDictionary<string, TValue> dictionary, string key)
        {
            return GetEntryAndChildren(dictionary, key).Any();
        }
    }
}
