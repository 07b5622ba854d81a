namespace VeltaZa.Backend.App.SelfTests
{
    /// <summary>
    /// A visual subject a search looks for (a face found in the pictures).
    /// </summary>
    internal class VisualSubjectReference
    {
        public string Id { get; set; }

        public VisualSubjectKind Kind { get; set; }

        public string DisplayName { get; set; }
    }
}
