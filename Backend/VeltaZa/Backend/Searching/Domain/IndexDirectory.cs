using Lucene.Net.Store;
using Directory = Lucene.Net.Store.Directory;

namespace VeltaZa.Backend.Searching.Domain
{
    /// <summary>
    /// Where an index lives (IndexDirectory): its location, a directory to read and a directory to write.
    /// </summary>
    internal interface IndexDirectory
    {
        /// <summary>The location of the index (a folder), or null when it has none.</summary>
        string GetPath();

        /// <summary>The directory opened for reading.</summary>
        Directory OpenForReading();

        /// <summary>The directory opened for writing; <paramref name="created"/> tells whether the index is still to be created.</summary>
        Directory OpenForWriting(out bool created);
    }
}
