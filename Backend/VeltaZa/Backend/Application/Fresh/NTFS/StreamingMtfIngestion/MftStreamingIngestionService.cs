namespace VeltaZa.Backend.Application.Fresh.NTFS.StreamingMtfIngestion;

/// <summary>
/// The MFT's streaming ingestion StartupModule registers where NTFS is supported.
/// </summary>
internal class MftStreamingIngestionService
{
}
