// Names the callers of part 033 (Priravio.AspNetCore) use for classes of this part and of 044.
global using SkipBasedPagination = Priravio.Collections.Pagination.OffsetPagination;
