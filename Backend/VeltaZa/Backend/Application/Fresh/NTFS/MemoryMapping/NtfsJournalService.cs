namespace VeltaZa.Backend.Application.Fresh.NTFS.MemoryMapping;

/// <summary>
/// The NTFS journal service StartupModule registers where NTFS is supported.
/// </summary>
internal class NtfsJournalService
{
}
