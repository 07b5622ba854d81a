using System.Collections.Generic;
using System.Threading.Tasks;

namespace VeltaZa.Backend.FileSystem.Ntfs;

/// <summary>Turns the merged name hits into the search's answer.</summary>
internal interface INtfsSearchResultBuilder
{
    Task<IList<NtfsSearchResult>> BuildAsync(ScoredItem<UsnRecordListItem>[] records);
}
