namespace VeltaZa.Backend.App.SelfTests
{
    /// <summary>
    /// What a source's indexing covers.
    /// </summary>
    internal enum IndexingScope
    {
        Visual,
    }
}
