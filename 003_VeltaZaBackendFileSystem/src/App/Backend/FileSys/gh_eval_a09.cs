using System.Collections.Generic;
using System.Linq;
using PelreTor.Redux;
using VeltaZa.Backend.FileSystem;

namespace gh_eval_a0x;

internal class gh_eval_a09 
{
    public static readonly gh_eval_bhc<FileSystemSourceState, IEnumerable<FileSystemSource>> eval_a = 
        gh_eval_bhf.eval_a<FileSystemSourceState, IEnumerable<FileSystemSource>>(
            static message => message.eval_a().Where(
                source => (int)source.IndexingOptions.AnalyzeLevel >= 128));
}
