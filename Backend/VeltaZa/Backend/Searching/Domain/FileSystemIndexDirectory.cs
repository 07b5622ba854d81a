/*
 * Gives Lucene a file-system directory for one index folder. Readers open it without locking,
 * while writers get a directory locked by a lock file in that folder. Opening for writing first
 * clears any existing lock and reports whether the index is new. When the folder holds files but
 * no readable index, it deletes those top-level files and tries again, leaving subfolders
 * untouched.
 */
using Lucene.Net.Index;
using Lucene.Net.Store;
using System.IO;
using Directory = Lucene.Net.Store.Directory;

namespace VeltaZa.Backend.Searching.Domain
{
    internal class FileSystemIndexDirectory : IndexDirectory
    {
        private readonly DirectoryInfo _indexDirectory;

        public FileSystemIndexDirectory(DirectoryInfo indexDirectory)
        {
            _indexDirectory = indexDirectory;
        }

        public string GetPath()
        {
            return _indexDirectory.FullName;
        }

        public Directory OpenForReading()
        {
            // Readers take no lock, so they can open the folder while a writer holds its lock.
            return FSDirectory.Open(_indexDirectory, NoLockFactory.GetNoLockFactory());
        }

        public Directory OpenForWriting(out bool created)
        {
            while (true)
            {
                FSDirectory directory = FSDirectory.Open(_indexDirectory, new SimpleFSLockFactory(_indexDirectory));
                // Any existing lock is released before the index check, no matter who holds it.
                if (_indexDirectory.Exists && IndexWriter.IsLocked(directory))
                {
                    IndexWriter.Unlock(directory);
                }

                if (DirectoryReader.IndexExists(directory))
                {
                    created = false;
                    return directory;
                }

                if (!_indexDirectory.Exists)
                {
                    created = true;
                    return directory;
                }

                FileSystemInfo[] entries = _indexDirectory.GetFileSystemInfos();
                if (entries == null || entries.Length <= 0)
                {
                    created = true;
                    return directory;
                }

                bool deletedAny = false;
                foreach (FileSystemInfo entry in entries)
                {
                    if (entry is DirectoryInfo)
                    {
                        continue;
                    }

                    entry.Delete();
                    deletedAny = true;
                }

                // When only subfolders remain, nothing gets deleted, so the folder counts as empty
                // and the loop stops instead of retrying forever.
                if (!deletedAny)
                {
                    created = true;
                    return directory;
                }

                directory.Dispose();
            }
        }
    }

}
