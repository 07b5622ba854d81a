namespace VeltaZa.Backend.App.SelfTests
{
    /// <summary>
    /// What a source's indexing covers and the phase it runs to.
    /// </summary>
    internal class IndexingOptions(IndexingScope scope, IndexingPhase phase)
    {
        public IndexingScope Scope { get; set; } = scope;

        public IndexingPhase Phase { get; set; } = phase;
    }
}
