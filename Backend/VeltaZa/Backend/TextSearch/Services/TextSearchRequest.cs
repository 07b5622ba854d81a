/*
 * Bundles the inputs of one text search; the field text and path must be set at initialization,
 * the rest may stay unset.
 */
namespace VeltaZa.Backend.TextSearch.Services;

internal class TextSearchRequest
{
    public required FieldText FieldTexts { get; set; }
    public SearchType SearchType { get; set; }
    public int? LexicalDocumentId { get; set; }
    public string FileId { get; set; }
    public required string Path { get; set; }
    public GuardedPagination Pagination { get; set; }
}
