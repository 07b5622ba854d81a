/*
 * Exposes a selector over the source state that keeps only sources at or above a fixed analyze
 * level.
 */
using System.Collections.Generic;
using System.Linq;
using PelreTor.Redux;
using VeltaZa.Backend.FileSystem;

namespace gh_eval_a0x;

internal class FileSystemSourceSelectors 
{
    /// <summary>
    /// The comparison is inclusive: level 128 is kept, and 127 is dropped.
    /// </summary>
    public static readonly IStateSelector<FileSystemSourceState, IEnumerable<FileSystemSource>> FullAnalyzeSources = 
        SelectorFactory.Create<FileSystemSourceState, IEnumerable<FileSystemSource>>(
            static message => message.GetSources().Where(
                source => source.IndexingOptions.AnalyzeLevel >= 128));
}
