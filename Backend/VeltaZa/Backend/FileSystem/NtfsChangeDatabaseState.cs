namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// State of the NTFS change-database events store (gh_eval_ayz listens on it for expired change databases,
/// NtfsDatabaseStateHolder).
/// </summary>
internal class NtfsChangeDatabaseState
{
}
