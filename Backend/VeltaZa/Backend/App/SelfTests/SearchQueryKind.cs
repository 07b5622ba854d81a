namespace VeltaZa.Backend.App.SelfTests
{
    /// <summary>
    /// The kind of a tree search (a node kind of the search tree: a visual subject leaf is 20).
    /// </summary>
    internal enum SearchQueryKind
    {
        VisualSubject = 20,
    }
}
