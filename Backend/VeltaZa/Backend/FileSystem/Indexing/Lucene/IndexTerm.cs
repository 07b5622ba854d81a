namespace VeltaZa.Backend.FileSystem.Indexing.Lucene
{
    /// <summary>
    /// A term of an index field (what the index's GetTerms lists).
    /// </summary>
    internal class IndexTerm
    {
        private readonly string _text;

        public IndexTerm(string text)
        {
            _text = text;
        }

        public string GetText()
        {
            return _text;
        }
    }
}
