namespace VeltaZa.Backend.App.SelfTests
{
    /// <summary>
    /// The source app service the face suite adds its source with (a source of the given folder, index and content options).
    /// </summary>
    internal interface ISourceAppService
    {
        Task<SourceDto> CreateSourceAsync(CreateSourceInput input);
    }
}
