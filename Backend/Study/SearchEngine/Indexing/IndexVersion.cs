namespace Study.SearchEngine.Indexing
{
    /// <summary>
    /// The version of a source's index layout: 0 (the current layout) or 4 and later keep dates and sizes as numbers, older
    /// versions as date text.
    /// </summary>
    internal readonly struct IndexVersion
    {
        public IndexVersion(int value)
        {
            Value = value;
        }

        public int Value { get; }
    }
}
