using VeltaZa.Backend.FileSystem.Entities;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// A volume's NTFS index entry: the version (tz_NtfsDatabaseInfo row) its index files are of.
/// </summary>
internal class gh_eval_azx
{
    public NtfsDatabaseState eval_a { get; set; }
}
