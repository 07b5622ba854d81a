/*
 * Source model that pairs a path to map from with the path it maps to.
 */
using Study.Backend.FileSystem.Contracts.Source;

namespace Study.Backend.FileSystem.FileSystem.Source;

[SourceModel]
[System.Diagnostics.DebuggerDisplay("From = {From}, To = {To}")]
internal class SourcePathMapping
{
    public string From { get; set; }
    public string To { get; set; }
}
