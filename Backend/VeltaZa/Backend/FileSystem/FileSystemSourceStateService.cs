/*
 * Serves lookups over the cached file-system source state that the loader builds, reading either
 * the active directory list or the list that also holds removing and removed sources.
 */
using System.Linq;
using System.Threading.Tasks;
using Priravio.Ddd.AppService;

namespace VeltaZa.Backend.FileSystem;

internal partial class FileSystemSourceStateService : StateService<FileSystemSourceState>
{
    public FileSystemSourceStateService(IStateLoader<FileSystemSourceState> loader) : base(new FileSystemSourceState(), loader)
    {
        _loadMethod = LoadMethod.LazyReload;
        OnReloadAsync += (_, state) => Task.CompletedTask;
    }

    public FileSystemSourceDirectoryState[] GetDirectories() => state.Directories_Items().ToArray();

    public FileSystemSourceDirectoryState GetDirectoryById(string id)
    {
        return state.Directories_Items().FirstOrDefault(x => x.Id == id);
    }

    public FileSystemSourceDirectoryState GetDirectoryByIdIncludingRemoved(string id)
    {
        return state.AllDirectories_Items().FirstOrDefault(x => x.Id == id);
    }

    /// <summary>
    /// A call with only a path binds to this overload rather than the one below with a default
    /// argument, so it searches all directories, including removing and removed ones.
    /// </summary>
    public FileSystemSourceDirectoryState GetDirectoryByPath(string directory)
    {
        return FindDirectoryByPath(directory, state.AllDirectories_Items());
    }

    /// <summary>
    /// Only an explicit true reaches the full list here; false limits the search to sources that
    /// are not Removing or Removed.
    /// </summary>
    public FileSystemSourceDirectoryState GetDirectoryByPath(string directory, bool includeRemoving = false)
    {
        var items = includeRemoving
            ? state.AllDirectories_Items()
            : state.Directories_Items();
        return FindDirectoryByPath(directory, items);
    }
}
