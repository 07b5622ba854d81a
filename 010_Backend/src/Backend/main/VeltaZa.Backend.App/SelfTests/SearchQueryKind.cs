namespace VeltaZa.Backend.App.SelfTests
{
    /// <summary>
    /// The kind of a tree search.
    /// </summary>
    internal enum SearchQueryKind
    {
        VisualSubject,
    }
}
