using System.Threading.Tasks;
using VeltaZa.Backend.FileSystem.Search.Argument;
using VeltaZa.FileSystem;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// The file text service (IFileTextAppService): a file's text by its path, lines of a file, and the parts of a file's text a search matches.
/// </summary>
internal interface IFileTextAppService
{
    Task<string> GetFileTextByPath(string path);

    Task<string[]> GetFileTexts(FileLinesRequest request);

    Task<string> SearchFileText(CustomQueryArgument request);

    Task<string> SearchFileTextByQuery(PagedQueryArgument query);
}
