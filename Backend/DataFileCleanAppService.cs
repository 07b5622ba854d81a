/// <summary>
/// The cleaning of single data files (its callers call nothing of it yet).
/// </summary>
internal class DataFileCleanAppService : IDataFileCleanAppService
{
}
