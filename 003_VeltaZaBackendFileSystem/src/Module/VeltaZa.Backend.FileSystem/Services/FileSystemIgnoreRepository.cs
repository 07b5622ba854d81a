using System.Threading.Tasks;
using NHibernate;

namespace VeltaZa.Backend.FileSystem.Services;

/// <summary>
/// The ignore rules in the database (NHibernate, map <c>FileSystemIgnoreMap</c>).
/// </summary>
internal class FileSystemIgnoreRepository(ISessionFactory sessionFactory) : IFileSystemIgnoreRepository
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
    }
}
