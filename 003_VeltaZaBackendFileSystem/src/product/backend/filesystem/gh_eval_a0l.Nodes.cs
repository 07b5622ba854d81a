using System.Collections.Generic;
using System.IO;
using System.Linq;

partial class gh_eval_a0l
{
    /// <summary>The children of the folder (one node each); none when there is no such folder.</summary>
    new IEnumerable<gh_eval_v4> eval_c(string path)
    {
        return Directory.Exists(path) ? Directory.EnumerateFileSystemEntries(path).Select(_ => default(gh_eval_v4)) : null;
    }
}
