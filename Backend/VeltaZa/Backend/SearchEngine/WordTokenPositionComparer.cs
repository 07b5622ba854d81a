/*
 * Orders word tokens by start offset and breaks ties by end offset, through one shared stateless
 * instance.
 */
using System.Collections.Generic;

namespace VeltaZa.Backend.SearchEngine;

internal class WordTokenPositionComparer : IComparer<WordToken>
{
    public static readonly WordTokenPositionComparer Instance = new WordTokenPositionComparer();

    public int Compare(WordToken x, WordToken y)
    {
        if (x.StartOffset > y.StartOffset)
            return 1;
        if (x.StartOffset < y.StartOffset)
            return -1;
        if (x.EndOffset > y.EndOffset)
            return 1;
        if (x.EndOffset < y.EndOffset)
            return -1;
        // Returns zero when both offsets match, even if the texts differ.
        return 0;
    }
}
