/// <summary>
/// What a term of a query element is.
/// </summary>
internal enum QueryTermKind
{
    Value
}
