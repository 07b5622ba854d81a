using System.Collections.Generic;

namespace VeltaZa.Backend.Search.Engine2;

/// <summary>
/// Where a paged search over several sources left off: the page answered and how far each source was read.
/// </summary>
internal class PaginationState
{
    public Priravio.Collections.Pagination.Pagination Pagination { get; set; }

    public Dictionary<string, PaginationSourceState> States { get; set; }
}
