using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// The search sources (folders the program indexes): list, get, add, remove.
/// </summary>
public interface ISearchSourceService
{
    Task<IList<SearchSourceDto>> GetAllAsync();

    Task<SearchSourceDto?> GetAsync(GetSearchSourceInput input);

    Task<bool> AddAsync(AddSearchSourceInput input);

    Task<bool> AddAsync(AddSearchSourceInput input, Stream stream);

    Task<bool> RemoveAsync(RemoveSearchSourceInput input);
}
