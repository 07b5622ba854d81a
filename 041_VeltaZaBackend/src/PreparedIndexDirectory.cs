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

        public string eval_c0()
        {
            return null;
        }

        public Directory eval_c1()
        {
            return _directory;
        }

        public Directory eval_c2(out bool created)
        {
            created = _created;
            return _directory;
        }
    }

}
