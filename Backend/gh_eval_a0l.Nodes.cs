using System.Collections.Generic;
using System.IO;
using System.Linq;
using VeltaZa.Backend.FileSystem;

partial class gh_eval_a0l
{
    /// <summary>The children of the folder (one node each); none when there is no such folder.</summary>
    new IEnumerable<Unit> GetChildNodes(string path)
    {
        return Directory.Exists(path) ? Directory.EnumerateFileSystemEntries(path).Select(_ => default(Unit)) : null;
    }
}
