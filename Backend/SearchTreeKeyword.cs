using System;
using VeltaZa.Backend.Search.Contracts.Models;

/// <summary>
/// A keyword leaf of a search tree (SearchTreeQueries of Engine2 reads its Text, FieldNames, SearchMode and Occur).
/// </summary>
internal class SearchTreeKeyword
{
    public string Text { get; set; }

    public string[] FieldNames { get; set; } = Array.Empty<string>();

    public KeywordMatchOptions SearchMode { get; set; }

    public SearchOccurrence Occur { get; set; }
}
