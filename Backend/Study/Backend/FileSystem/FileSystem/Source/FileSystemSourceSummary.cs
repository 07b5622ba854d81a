/*
 * Source model type that adds no members to SourceInfoBase.
 */
using Study.Backend.FileSystem.Contracts.Source;

namespace Study.Backend.FileSystem.FileSystem.Source;

[SourceModel]
internal class FileSystemSourceSummary : SourceInfoBase
{
}
