using System.Threading.Tasks;
using NHibernate;

namespace VeltaZa.Backend.FileSystem.Services;

/// <summary>
/// The ignore rules in the database (NHibernate, map <c>FileSystemIgnoreMap</c>); rules added go into the filter rule store
/// <see cref="FileSystemFilterStore"/> too, so the watchers and the index setup leave out what they exclude at once.
/// </summary>
internal class FileSystemIgnoreRepository(ISessionFactory sessionFactory, FileSystemFilterStore filters = null) : IFileSystemIgnoreRepository
{
    public async Task AddImmediateAsync(FileSystemIgnoreChanges changes)
    {
        using var session = sessionFactory.OpenStatelessSession();
        using var transaction = session.BeginTransaction();
        foreach (var ignore in changes.Added)
        {
            await session.InsertAsync(ignore);
        }
        await transaction.CommitAsync();
        filters?.SetState(new FileSystemFilterState { Rules = filters.GetState().Rules.AddRange(changes.Added) });
    }
}
