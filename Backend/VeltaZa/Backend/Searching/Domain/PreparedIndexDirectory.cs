/*
 * Wraps a Lucene directory that is already open so it can be used as an index directory. Reading
 * and writing both return that same instance, and the created flag given to the constructor is
 * passed back unchanged.
 */
using Lucene.Net.Store;
using Directory = Lucene.Net.Store.Directory;

namespace VeltaZa.Backend.Searching.Domain
{
    internal class PreparedIndexDirectory : IndexDirectory
    {
        private readonly Directory _directory;

        private readonly bool _created;

        public PreparedIndexDirectory(Directory directory, bool created)
        {
            _directory = directory;
            _created = created;
        }

        public string GetPath()
        {
            // With no folder behind the wrapped directory, callers get null.
            return null;
        }

        public Directory OpenForReading()
        {
            return _directory;
        }

        public Directory OpenForWriting(out bool created)
        {
            created = _created;
            return _directory;
        }
    }

}
