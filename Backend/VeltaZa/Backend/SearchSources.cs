/*
 * Holds the string names of two search sources, Semantic and Index, as constants.
 */
using System;

namespace VeltaZa.Backend;

internal class SearchSources
{
    public const string Semantic = "Semantic";

    public const string Index = "Index";
}
