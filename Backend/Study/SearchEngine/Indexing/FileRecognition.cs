namespace Study.SearchEngine.Indexing
{
    /// <summary>
    /// The recognition result of a file that the index keeps as flags.
    /// </summary>
    internal class FileRecognition
    {
        public RecognitionFlags Flags { get; set; }
    }
}
