/*
 * Decides whether two word tokens count as the same for merging. Text must match, offsets must
 * match unless position is ignored, and word type must match unless it is ignored. The hash uses
 * only the fields that equality checks, so hashed collections group tokens consistently.
 */
using System.Collections.Generic;
using VeltaZa.SearchEngine;

namespace VeltaZa.Backend.SearchEngine;

internal class WordTokenEqualityComparer : IEqualityComparer<WordToken>
{
    private readonly WordTokenMergeOptions options;

    public WordTokenEqualityComparer(WordTokenMergeOptions options)
    {
        this.options = options;
    }

    public bool Equals(WordToken x, WordToken y)
    {
        if (x.Text != y.Text)
            return false;
        if (!options.MergeType.HasFlag(WordTokenMergeType.IgnorePosition))
        {
            if (x.StartOffset != y.StartOffset)
                return false;
            if (x.EndOffset != y.EndOffset)
                return false;
        }
        if (options.MergeType.HasFlag(WordTokenMergeType.IgnoreWordType))
            return true;
        return x.WordType == y.WordType;
    }

    public int GetHashCode(WordToken obj)
    {
        int hash = obj.Text.GetHashCode();
        if (!options.MergeType.HasFlag(WordTokenMergeType.IgnorePosition))
        {
            // XOR folds both offsets into the hash. For example, 3 ^ 5 = 6, so swapped offsets
            // collide.
            hash ^= obj.StartOffset;
            hash ^= obj.EndOffset;
        }
        if (!options.MergeType.HasFlag(WordTokenMergeType.IgnoreWordType))
            hash += obj.WordType.GetHashCode();
        return hash;
    }
}
