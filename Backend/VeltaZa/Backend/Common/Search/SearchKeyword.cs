/*
 * Pairs an optional keyword with an optional array of field names. Each constructor sets a subset
 * and leaves the rest null, and both properties are init-only.
 */
namespace VeltaZa.Backend.Common.Search;

class SearchKeyword
{
    public SearchKeyword()
    {
    }

    public SearchKeyword(string keyword)
    {
        Keyword = keyword;
    }

    public SearchKeyword(string[] fields)
    {
        Fields = fields;
    }

    public SearchKeyword(string keyword, string[] fields)
    {
        Keyword = keyword;
        Fields = fields;
    }

    public string Keyword { get; init; }

    public string[] Fields { get; init; }
}
