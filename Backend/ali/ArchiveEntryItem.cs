/*
 * Represents one archive entry by name and relative path, plus an optional factory that opens its
 * content stream. The first constructor takes the factory as given. The second builds the factory
 * from a file-system item and can delete that item on dispose. Dispose always clears the factory.
 */
using System.Diagnostics;
using System.IO;

namespace ali
{
    [DebuggerDisplay("RelativePath = {RelativePath}")]
    internal class ArchiveEntryItem : System.IDisposable
    {
        public System.Func<System.IO.Stream> ana;
        public readonly string Name;
        public readonly string RelativePath;
        private readonly System.IO.FileSystemInfo fileInfo;
        private readonly bool deleteOnDispose;


        public ArchiveEntryItem(System.String name, System.String relativePath, System.Func<System.IO.Stream>? openStream = null)
        {
            this.ana = openStream;
            this.Name = name;
            this.RelativePath = relativePath;
        }

        public ArchiveEntryItem(System.String name, System.String relativePath, System.IO.FileSystemInfo info, System.Boolean deleteOnDispose = true)
        {
            System.IO.FileInfo file;
            // When info is a directory, the factory stays null, so callers cannot open a stream
            // for it.
            this.ana = (file = info as System.IO.FileInfo) == null ? null : new System.Func<System.IO.Stream>(() => file.OpenRead());
            this.Name = name;
            this.RelativePath = relativePath;
            this.fileInfo = info;
            this.deleteOnDispose = deleteOnDispose;
        }

        public void Dispose()
        {
            // Only the second constructor sets fileInfo, so entries built from a stream factory
            // never delete anything.
            if (this.fileInfo is not null)
                if (this.deleteOnDispose)
                    this.fileInfo.Delete();
            this.ana = null;
        }
    }
}
