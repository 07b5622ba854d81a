/*
 * Defines the maximum lengths for root folder names, folder names and extensions as compile-time
 * constants.
 */
namespace VeltaZa.Backend.FileSystem
{
    internal partial class EntityFileSystem
    {
        public const int MaximumRootFolderNameLength = 500;
        public const int MaximumFolderNameLength = 755;
        public const int MaximumExtensionLength = 50;
    }
}
