namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// Internal operations on the search sources: reload a source's row into the source registry after it was changed outside
/// the search source service.
/// </summary>
public interface ISearchSourceInternalService
{
    void Reload(string? sourceId);
}
