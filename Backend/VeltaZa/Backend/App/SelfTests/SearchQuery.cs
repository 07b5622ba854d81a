namespace VeltaZa.Backend.App.SelfTests
{
    /// <summary>
    /// What a tree search looks for: its kind and, for a visual subject search, the subject.
    /// </summary>
    internal class SearchQuery
    {
        public SearchQueryKind Kind { get; set; }

        public VisualSubjectReference VisualSubject { get; set; }
    }
}
