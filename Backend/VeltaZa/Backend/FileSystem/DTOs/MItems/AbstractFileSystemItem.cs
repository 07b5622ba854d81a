/*
 * Base entity for files and folders that sit on a drive: name, remarks, physical path,
 * modification time, parent folder, and link collections for tags, geo indexes and graph rules.
 * GetFileSystemDriveLocalLocation removes every occurrence of the drive letter from the path, so
 * C:\a\b.txt on drive C:\ becomes a\b.txt. It throws if the path or the drive is null.
 */
using VeltaZa.Backend.Search.Contracts;
using VeltaZa.Backend.FileSystem.DTOs.M;
using Priravio.Core;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace VeltaZa.Backend.FileSystem.DTOs.MItems
{
    abstract public class AbstractFileSystemItem : AggregateRootWithGuidPId
    {
        public AbstractFileSystemItem()
        {}

        /// <summary>
        /// The NotNull attributes only inform nullability analysis and no null check runs here, so
        /// a null drive only surfaces later, for example when ParentDriveId is read.
        /// </summary>
        public AbstractFileSystemItem(
                    [NotNull] FileSystemDrive parentDrive,
                    [NotNull] string? physicalFilePath,
                    string? name,
                    string? remarks,

                    DateTime fileLastModifiedUtc
                    )
        {
            ParentDrive=parentDrive;

            PhysicalFilePath=physicalFilePath;
            Name=name;
            Remarks=remarks;

            FileLastModifiedUtc=fileLastModifiedUtc;
        }

        public string? Name { get; set; }

        public FileSystemDrive ParentDrive { get; protected set; }
        /// <summary>
        /// Computed from the loaded drive rather than stored; reading it throws when ParentDrive
        /// was never set, as happens after the parameterless constructor.
        /// </summary>
        public Guid ParentDriveId => ParentDrive.Id;

        /// <summary>
        /// Eg: C:\a\b.txt rather than /a/b.txt
        /// </summary>
        public string? PhysicalFilePath { get; protected set; }


        //(Const) this file's unique location within the drive
        public string? GetFileSystemDriveLocalLocation() =>
                    PhysicalFilePath!.Replace( ParentDrive.DriveLetter, string.Empty );


        //The parent folder

        public FileSystemFolder? Parent { get; set; }
        public Guid? ParentId { get; set; }

        public virtual Guid GetLocationIdForIndexedDoc() => Id;

        //Additional rules for AI

        //attaches a list of relationship
        public virtual HashSet<FileSystemItemGraphLink>? GraphLinks { get; set; }

        //--extended tag collections attached to this word
        public List<FileSystemItemTagLink>? TagLinks { get; set; }
        public List<FileSystemItemAsGeoIndex>? GeoIndexLinks { get; set; }

    }
}
