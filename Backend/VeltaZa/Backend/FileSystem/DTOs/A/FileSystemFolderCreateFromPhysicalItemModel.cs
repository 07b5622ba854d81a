namespace VeltaZa.Backend.FileSystem.DTOs.A
{
    /// <summary>
    /// Every member starts null and nothing here validates them. ChildrenDescriptions is an untyped
    /// object, so nothing here checks its shape.
    /// </summary>
    public class FileSystemFolderCreateFromPhysicalItemModel 
    {
        /// <summary>
        /// 
        /// where this physical folder model is coming, relative to the physical filesystem dir ("relativePathRoot")
        /// 
        /// E.g.: C:\ (this value and the relativePathRoot matter combined)
        /// </summary>
        public string PhysicalFolderPath { get; set; }

        public string RelativePathRoot { get; set; }

        /// <summary>
        /// the filesystem object id of the parent dir for this folder to be created. i.e.: 1a645c0c-6ca1-4592-909f-7c98f02d0401
        /// 
        /// Must check. Usually reject null. 
        /// given null, 
        /// system does not have a root drive.
        /// Ask user to specify a drive first.
        /// </summary>
        public string ParentObjectId { get; set; }


        /// <summary>
        /// E.g.: 
        /// 
        /// {
        /// "Name":"Reports",
        /// "LastModified":"09/12/2025 18:33:44",
        /// "PhysicalFilePath":"E:/FileServer/Reports",
        /// }
        /// 
        /// </summary>

        public object ChildrenDescriptions { get; set; }

    }
}
