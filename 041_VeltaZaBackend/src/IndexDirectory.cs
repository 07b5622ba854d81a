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
        string eval_c0();

        /// <summary>The directory opened for reading.</summary>
        Directory eval_c1();

        /// <summary>The directory opened for writing; <paramref name="created"/> tells whether the index is still to be created.</summary>
        Directory eval_c2(out bool created);
    }
}
