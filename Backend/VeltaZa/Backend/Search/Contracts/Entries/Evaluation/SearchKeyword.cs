/*
 * Carries one keyword term: its text, target fields, occurrence and match options, with occurrence
 * defaulting to Should and every match flag off.
 */
namespace VeltaZa.Backend.Search.Contracts.Entries.Evaluation;

class SearchKeyword
{
    public required string Text { get; set; }
    public required string[] FieldNames { get; set; }
    public SearchMode SearchMode { get; set; }
    public SearchOccur Occur { get; set; } = SearchOccur.Should;
    public bool FullMatch { get; set; } = false;
    public bool CaseMatch { get; set; } = false;
    public bool IsRegex { get; set; } = false;
}
