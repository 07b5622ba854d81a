using System;

namespace Study.SearchEngine.Indexing
{
    /// <summary>
    /// What recognition found about a file: its text came from OCR, or it is a file inside another (an archive's entry).
    /// </summary>
    [Flags]
    internal enum RecognitionFlags
    {
        None = 0,
        Ocr = 1,
        ChildFile = 2
    }
}
