/*
 * Wraps a crawler file entity with its path, name, extension and a FileSystemInfo that is resolved
 * on first use and then cached. The Set overloads rebind an existing item to another entity so one
 * instance can be reused. They clear the cached FileSystemInfo unless a new one is supplied. When
 * no path is stored, Path falls back to the entity's own path.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace VeltaZa.FileSystem
{
    [DebuggerDisplay("Path = {Path}")]
    internal class FilePopProviderItem
    {
        FileSystemInfo fsi = null;
        
        FileCrawlerFile entity; 
        
        string fileName;
        string path;
        string extension;
        
        /// <summary>
        /// fileName is not set here, so Name stays null until a Set call.
        /// </summary>
        public FilePopProviderItem(FileCrawlerFile entity)
        {
            this.entity = entity;
            this.path = ((IFileCrawlerPath)entity).Path;
            this.extension = entity.Extension;
        }

        /// <summary>
        /// A null path falls back to the entity's path.
        /// </summary>
        public FilePopProviderItem(FileCrawlerFile entity, string path)
        {
            this.entity = entity;
            this.path = path ?? ((IFileCrawlerPath)entity).Path;
            this.fileName = entity.Name;
            this.extension = entity.Extension; 
        }

        /// <summary>
        /// Path comes from fsi.FullName. The extension prefers the entity's value and falls back to
        /// fsi.Extension only when the entity's is null.
        /// </summary>
        public FilePopProviderItem(FileCrawlerFile entity, FileSystemInfo fsi)
        {
            this.fsi = fsi;
            this.path = fsi.FullName;
            this.fileName = entity.Name;
            this.entity = entity;
            this.extension = entity.Extension ?? fsi.Extension;
        }

        public FileSystemInfo FileSystemInfo
        {
            get
            {
                // Returns the cached object when there is one. Otherwise it picks by FileType:
                // Directory gives DirectoryInfo, File gives FileInfo, and Unknown or any other
                // value is resolved through QuickFileIORetriever.
                string fullPath = this.path ?? ((IFileCrawlerPath)this.entity).Path;
                if (this.fsi != null)
                    return this.fsi;

                FileSystemInfo fsi;
                EntityFileType type = this.entity.FileType;

                switch (type)
                {
                    case EntityFileType.Unknown:
                        fsi = QuickFileIORetriever.GetFileSystemInfo(fullPath);
                        break;

                    case EntityFileType.Directory:
                        fsi = new DirectoryInfo(fullPath);
                        break;

                    case EntityFileType.File:
                        fsi = new FileInfo(fullPath);
                        break;

                    default:
                        fsi = QuickFileIORetriever.GetFileSystemInfo(fullPath);
                        break;

                }


                // The result is cached, so later reads return the same object until a Set overload
                // replaces or clears it.
                this.fsi = fsi;
                return this.fsi;
            }
        }


        public string Name => fileName;

        /// <summary>
        /// After Set(fsi, entity) the stored path is null, so this returns the entity's path, not
        /// fsi.FullName.
        /// </summary>
        public string Path
        {
            get
            {
                if (path is null)
                    path = ((IFileCrawlerPath)entity).Path;

                return path;
            }
        }

        public string Extension => extension;

        /// <summary>
        /// Does not check entity for null, so a null entity fails on the cast's Path read with
        /// NullReferenceException, not ArgumentNullException.
        /// </summary>
        public FilePopProviderItem Set(FileCrawlerFile entity)
        {

            this.entity = entity;
            this.path = ((IFileCrawlerPath)entity).Path;
            this.fileName = entity.Name;
            this.extension = entity.Extension;
            this.fsi = null;

            return this;
        }


        /// <summary>
        /// path may be null, in which case Path and FileSystemInfo use the entity's path.
        /// </summary>
        public FilePopProviderItem Set(string path, FileCrawlerFile entity)
        {

            this.entity = entity ?? throw new ArgumentNullException(nameof(entity));
            this.path = path;
            this.fileName = entity.Name;
            this.extension = entity.Extension;
            this.fsi = null;

            return this;
        }


        /// <summary>
        /// The supplied fsi becomes the cached FileSystemInfo, and path is cleared so it is read
        /// from the entity.
        /// </summary>
        public FilePopProviderItem Set(FileSystemInfo fsi, FileCrawlerFile entity)
        {
            this.fsi = fsi;
            path = null;
            this.entity = entity ?? throw new ArgumentNullException(nameof(entity));
            fileName = entity.Name;
            extension = entity.Extension;

            return this;
        }
    }
}
