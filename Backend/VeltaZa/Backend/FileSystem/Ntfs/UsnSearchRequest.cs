using Priravio.Collections.Pagination;
using VeltaZa.Backend.Application.Ref.FileSystem;

namespace VeltaZa.Backend.FileSystem.Ntfs;

/// <summary>One volume's part of a USN search: the filter, the volume's part of the scope and the page to take there.</summary>
internal record UsnSearchRequest(UsnFileSearchFilter Filter, PathScope? Scope, Priravio.Collections.Pagination.Pagination Pagination);
