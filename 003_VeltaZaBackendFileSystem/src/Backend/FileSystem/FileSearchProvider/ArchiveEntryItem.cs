using System.Diagnostics;
using System.IO;

namespace ali
{
    [DebuggerDisplay("RelativePath = {RelativePath}")]
    internal class ArchiveEntryItem : System.IDisposable
    {
        public System.Func<System.IO.Stream> ana;
        public readonly string eval_b;
        public readonly string eval_c;
        private readonly System.IO.FileSystemInfo eval_d;
        private readonly bool eval_e;


        public ArchiveEntryItem(System.String name, System.String relativePath, System.Func<System.IO.Stream>? openStream = null)
        {
            this.ana = openStream;
            this.eval_b = name;
            this.eval_c = relativePath;
        }

        public ArchiveEntryItem(System.String name, System.String relativePath, System.IO.FileSystemInfo info, System.Boolean deleteOnDispose = true)
        {
            System.IO.FileInfo file;
            this.ana = (file = info as System.IO.FileInfo) == null ? null : new System.Func<System.IO.Stream>(() => file.OpenRead());
            this.eval_b = name;
            this.eval_c = relativePath;
            this.eval_d = info;
            this.eval_e = deleteOnDispose;
        }

        public void Dispose()
        {
            if (this.eval_d is not null)
                if (this.eval_e)
                    this.eval_d.Delete();
            this.ana = null;
        }
    }
}
