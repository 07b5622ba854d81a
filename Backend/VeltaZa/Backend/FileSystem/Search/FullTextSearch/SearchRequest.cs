/*
 * Holds the state of a fragment search on top of the base request: an optional search argument, an
 * ISearch and the resulting text fragments. Each is exposed through a plain get/set property over
 * a private backing field, with no validation or copying.
 */
namespace VeltaZa.Backend.FileSystem.Search.FullTextSearch;

internal class FragmentSearchRequest : SearchRequestBase
{
    private SearchArgument? _SearchArgument;

    private ISearch? _Search;

    private string[]? _TextFragments;

    [NonSerialized]
    private string? _SearchToken;

    public SearchArgument? SearchArgument
    {
        get
        {
            return _SearchArgument;
        }

        set
        {
            _SearchArgument = value;
        }
    }

    public ISearch? Search
    {
        get
        {
            return _Search;
        }

        set
        {
            _Search = value;
        }
    }

    public string[]? TextFragments
    {
        get
        {
            return _TextFragments;
        }

        set
        {
            _TextFragments = value;
        }
    }

    public FragmentSearchRequest()
    {
    }
}
