namespace VeltaZa.Backend.App.SelfTests
{
    /// <summary>
    /// What a source's index holds.
    /// </summary>
    internal enum SourceIndexType
    {
        /// <summary>The pictures' visual subjects.</summary>
        Visual,
    }
}
