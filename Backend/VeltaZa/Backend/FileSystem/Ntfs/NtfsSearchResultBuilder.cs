using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace VeltaZa.Backend.FileSystem.Ntfs;

internal sealed class NtfsSearchResultBuilder : INtfsSearchResultBuilder
{
    public Task<IList<NtfsSearchResult>> BuildAsync(ScoredItem<UsnRecordListItem>[] records)
    {
        IList<NtfsSearchResult> results = records
            .Select(x => new NtfsSearchResult { Name = x.Value.Name, Path = x.Value.Path, Score = (float)(double)x })
            .ToList();
        return Task.FromResult(results);
    }
}
