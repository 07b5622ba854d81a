/*
 * Groups the settings that decide which files of a source are picked: a source summary, a custom
 * extension and size filter, and predefined filters. PerformanceMode is typed object, so it
 * accepts any value.
 */
using Study.Backend.FileSystem.Contracts.Source;
using Study.Backend.FileSystem.Contracts.Volume;

namespace Study.Backend.FileSystem.FileSystem.Source;

[SourceModel]
[System.Diagnostics.DebuggerDisplay("SourceInfo = {SourceInfo}, CustomFileFilter = {CustomFileFilter}, PredefinedFilters = {PredefinedFilters}")]
internal class SourceFileFilterOptions
{
    public FileSystemSourceSummary SourceInfo { get; set; }
    public FileSystemSourceDirectory CustomFileFilter { get; set; }
    public PredefinedFileFilter[] PredefinedFilters { get; set; }
    public object PerformanceMode { get; set; }
}
