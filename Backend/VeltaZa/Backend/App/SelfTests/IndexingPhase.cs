namespace VeltaZa.Backend.App.SelfTests
{
    /// <summary>
    /// The phase a source's indexing runs to.
    /// </summary>
    internal enum IndexingPhase
    {
        Visual,
    }
}
