using System.Collections.Immutable;
using VeltaZa.Backend.FileSystem;

/// <summary>
/// The state of the filter rule store <see cref="FileSystemFilterStore"/> (<c>FileSystemFilterState</c>): the ignore rules of tz_FileSystemIgnore, loaded
/// at start by the state loader <c>FileSystemFilterStateLoader</c>.
/// </summary>
internal class FileSystemFilterState
{
    public ImmutableArray<FileSystemIgnore> Rules { get; set; } = ImmutableArray<FileSystemIgnore>.Empty;

    public ImmutableArray<FileSystemIgnore> GetRules() => Rules;

    public void SetRules(ImmutableArray<FileSystemIgnore> rules) => Rules = rules.IsDefault ? ImmutableArray<FileSystemIgnore>.Empty : rules;
}
