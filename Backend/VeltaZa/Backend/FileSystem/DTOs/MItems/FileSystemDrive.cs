/*
 * Drive entity holding a drive letter such as C:\ and a display label, with nullable analysis
 * switched off for this file.
 */
#nullable disable
using Priravio.Core;

namespace VeltaZa.Backend.FileSystem.DTOs.MItems
{
    public class FileSystemDrive : AggregateRootWithGuidPId
    {
        public FileSystemDrive() { }
        public FileSystemDrive( string driveLetter, string driveLabel ):this()
        {
            DriveLetter=driveLetter;
            DriveLabel=driveLabel;
        }

        /// <summary>
        /// Eg: C:\
        /// </summary>
        public string DriveLetter { get; set; }

        public string DriveLabel { get; set; }

    }
}
