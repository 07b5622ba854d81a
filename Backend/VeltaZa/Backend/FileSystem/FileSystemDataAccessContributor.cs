using DalleLor.Backend.FileSystem;
using FluentNHibernate.Cfg;
using VeltaZa.Backend.FileSystem.Entities;
using Priravio.Modular.Base;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// The file system's tables in the session factory: the volumes (tz_Volume), their NTFS databases (tz_NtfsDatabaseInfo)
/// the ignore rules (tz_FileSystemIgnore), the sources (tz_FileSystemSource) and their files and folders (tz_FileSystem).
/// </summary>
internal class FileSystemDataAccessContributor : IDataAccessConfigurationContributor
{
    public void Configure(NHibernate.Cfg.Configuration configuration, MappingConfiguration mappings)
    {
        mappings.FluentMappings.Add<StorageDeviceMap>();
        mappings.FluentMappings.Add<NtfsDatabaseInfoMap>();
        mappings.FluentMappings.Add<VeltaZa.Backend.FileSystem.Mappings.FileSystemIgnoreMap>();
        mappings.FluentMappings.Add<FileSystemSourceMap>();
        mappings.FluentMappings.Add<VeltaZa.Backend.FileSystem.Hibernate.FileSystemSubclassMap>();
    }
}
