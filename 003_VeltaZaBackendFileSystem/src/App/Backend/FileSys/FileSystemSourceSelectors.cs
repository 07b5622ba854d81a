using System.Collections.Generic;
using System.Linq;
using PelreTor.Redux;
using VeltaZa.Backend.FileSystem;

namespace gh_eval_a0x;

internal class FileSystemSourceSelectors 
{
    public static readonly IStateSelector<FileSystemSourceState, IEnumerable<FileSystemSource>> eval_a = 
        SelectorFactory.eval_a<FileSystemSourceState, IEnumerable<FileSystemSource>>(
            static message => message.eval_a().Where(
                source => (int)source.IndexingOptions.AnalyzeLevel >= 128));
}
