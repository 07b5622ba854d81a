namespace VeltaZa.Backend.App.SelfTests
{
    /// <summary>
    /// A local folder as a source: what it indexes and how the files' content is read.
    /// </summary>
    internal class LocalSourceInfo
    {
        public string Directory { get; set; }

        public SourceIndexType IndexType { get; set; }

        public IndexingOptions IndexingOptions { get; set; }

        public ContentResolveOptions ContentResolveOptions { get; set; }
    }
}
