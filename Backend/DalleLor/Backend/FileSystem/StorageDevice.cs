/*
 * Describes one storage volume: its identity, drive format, label, file-system count and space
 * figures. Its properties are virtual for NHibernate, and the class map persists only Id and Name.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace DalleLor.Backend.FileSystem
{
    internal class StorageDevice
    {
        public virtual string? Id { get; set; }
        public virtual string? Name { get; set; }
        public virtual string? Key { get; set; }
        public virtual string? DriveFormat { get; set; }
        public virtual string? VolumeLabel { get; set; }

        /// <summary>
        /// 卷内文件系统共计数量，同步使用
        /// </summary>
        public virtual int? FileSystemCount { get; set; }
        /// <summary>
        /// These three space figures are not nullable, so they read as zero until set.
        /// </summary>
        public virtual long TotalFreeSpace { get; set; }
        public virtual long TotalSize { get; set; }
        public virtual long AvailableFreeSpace { get; set; }
    }
}
