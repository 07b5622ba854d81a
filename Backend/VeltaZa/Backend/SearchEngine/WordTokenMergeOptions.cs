/*
 * Holds the merge flags that the token equality comparer reads on each comparison.
 */
using VeltaZa.SearchEngine;

namespace VeltaZa.Backend.SearchEngine;

internal class WordTokenMergeOptions
{
    private WordTokenMergeType mergeType;

    public WordTokenMergeType MergeType
    {
        get
        {
            return mergeType;
        }
        set
        {
            mergeType = value;
        }
    }
}
