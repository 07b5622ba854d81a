/// <summary>
/// A folder name of a path hierarchy, with its terms.
/// </summary>
internal class PathSegment
{
    public PathSegment(QueryTerm[] terms)
    {
        Terms = terms;
    }

    public QueryTerm[] Terms { get; }
}
