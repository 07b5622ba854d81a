/// <summary>
/// The cleaning of single data files.
/// </summary>
internal interface IDataFileCleanAppService
{
}
