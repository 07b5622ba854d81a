/*
 * Finds stored volumes through the shared backend repository base.
 */
using NHibernate;

namespace DalleLor.Backend.FileSystem;

internal class StorageDeviceRepository : BackendRepository<StorageDevice>
{
    public StorageDeviceRepository(ISessionFactory sessionFactory, IUnitOfWorkManager unitOfWorkManager) : base(sessionFactory, unitOfWorkManager)
    {
    }

    public StorageDevice GetByPath(string path)
    {
        // The path is compared with the stored Name column, not with VolumeLabel.
        return GetFirst(x => x.Name == path);
    }
}
